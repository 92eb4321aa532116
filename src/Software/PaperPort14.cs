/*
 * Static setup entry point that forwards its path, command line and executable name to
 * CommonType1.SetupSoftware unchanged.
 */
namespace Software
{
    public class PaperPort14
    {
        public static bool SetupSoftware(string filePath, string commandLine, string executableFileName)
        {
            return CommonType1.SetupSoftware(filePath, commandLine, executableFileName);


        }
    }
}

/*
 * Exposes a static setup entry point that passes its three arguments unchanged to
 * CommonType1.SetupSoftware and returns its result.
 */
namespace Software
{
    public class PageManager9
    {
        public static bool SetupSoftware(string filePath, string commandLine, string executableFileName)
        {
            return CommonType1.SetupSoftware(filePath, commandLine, executableFileName);


        }
    }
}

/* Stand-in for the vendor's DevConnectSNMP.dll. SearchNetworkPrinter reads the devices on the
   network from the file named by DEVCONNECTSNMP_DEVICES, one device a line, its fields separated
   by tabs, and writes them to outputfilepath as the DLL does: every field in double quotes,
   separated by commas, each line ending with ';'. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int SearchNetworkPrinter(const char *outputfilepath, const char *datfilepath)
{
	char line[4096];
	const char *path = getenv("DEVCONNECTSNMP_DEVICES");
	FILE *devices = path ? fopen(path, "r") : NULL;
	FILE *output;

	if (devices == NULL)
	{
		return 1;
	}
	output = fopen(outputfilepath, "w");
	if (output == NULL)
	{
		fclose(devices);
		return 1;
	}
	while (fgets(line, sizeof line, devices))
	{
		char *c;
		line[strcspn(line, "\r\n")] = '\0';
		fputc('"', output);
		for (c = line; *c != '\0'; c++)
		{
			if (*c == '\t')
			{
				fputs("\",\"", output);
			}
			else
			{
				fputc(*c, output);
			}
		}
		fputs("\";\n", output);
	}
	fclose(devices);
	fclose(output);
	return 0;
}

/* Stand-in for the Windows device API (setupapi.dll) that SearchDevs.SetupDiCommon imports.
   The connected devices are the lines of the file named by SETUPAPI_DEVICES, one device
   instance ID a line. A device set is an array of devnode numbers, its count first; a devnode
   number is one more than the index of its ID in ids, and stays valid after the set is destroyed. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct
{
	unsigned int cbSize;
	unsigned char ClassGuid[16];
	unsigned int DevInst;
	uintptr_t Reserved;
} SP_DEVINFO_DATA;

static char **ids;
static unsigned int idCount;

void *SetupDiGetClassDevs(const void *classGuid, const char *enumerator, void *hwndParent, unsigned int flags)
{
	char line[512];
	const char *path = getenv("SETUPAPI_DEVICES");
	FILE *file = path ? fopen(path, "r") : NULL;
	unsigned int *set;

	if (file == NULL)
	{
		return (void *)-1; /* INVALID_HANDLE_VALUE */
	}
	set = calloc(1, sizeof(unsigned int));
	while (fgets(line, sizeof line, file))
	{
		size_t length;
		line[strcspn(line, "\r\n")] = '\0';
		length = strcspn(line, "\\");
		if (line[length] == '\\' && length == strlen(enumerator) && strncasecmp(line, enumerator, length) == 0)
		{
			ids = realloc(ids, (idCount + 1) * sizeof(char *));
			ids[idCount++] = strdup(line);
			set[0]++;
			set = realloc(set, (set[0] + 1) * sizeof(unsigned int));
			set[set[0]] = idCount;
		}
	}
	fclose(file);
	return set;
}

int SetupDiEnumDeviceInfo(void *deviceInfoSet, unsigned int memberIndex, SP_DEVINFO_DATA *deviceInfoData)
{
	unsigned int *set = deviceInfoSet;

	if (deviceInfoData->cbSize != sizeof(SP_DEVINFO_DATA) || memberIndex >= set[0])
	{
		return 0;
	}
	deviceInfoData->DevInst = set[memberIndex + 1];
	return 1;
}

int SetupDiDestroyDeviceInfoList(void *deviceInfoSet)
{
	free(deviceInfoSet);
	return 1;
}

unsigned int CM_Get_Device_ID(unsigned int devInst, char *buffer, unsigned int bufferLen, unsigned int flags)
{
	if (devInst == 0 || devInst > idCount)
	{
		return 0x05; /* CR_INVALID_DEVNODE */
	}
	if (strlen(ids[devInst - 1]) >= bufferLen)
	{
		return 0x1A; /* CR_BUFFER_SMALL */
	}
	strcpy(buffer, ids[devInst - 1]);
	return 0; /* CR_SUCCESS */
}

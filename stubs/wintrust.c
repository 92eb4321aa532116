/* Stand-in for WinVerifyTrust (wintrust.dll): a file is trusted only when the SHA-256 of its
   content is listed in the file named by WINTRUST_TRUSTED, in lines as sha256sum prints them. */
#include <openssl/evp.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define TRUST_E_NOSIGNATURE 0x800B0100

typedef struct
{
	unsigned int cbStruct;
	const char *pcwszFilePath;
	void *hFile;
	void *pgKnownSubject;
} WINTRUST_FILE_INFO;

typedef struct
{
	unsigned int cbStruct;
	void *pPolicyCallbackData;
	void *pSIPClientData;
	unsigned int dwUIChoice;
	unsigned int fdwRevocationChecks;
	unsigned int dwUnionChoice;
	WINTRUST_FILE_INFO *pFile;
} WINTRUST_DATA;

int WinVerifyTrust(void *hwnd, void *actionId, WINTRUST_DATA *data)
{
	unsigned char buffer[65536], digest[EVP_MAX_MD_SIZE];
	char hex[65], line[1024];
	unsigned int i, digestLength;
	size_t length;
	int ret = (int)TRUST_E_NOSIGNATURE;
	const char *path = getenv("WINTRUST_TRUSTED");
	FILE *trusted = path ? fopen(path, "r") : NULL;
	FILE *file = fopen(data->pFile->pcwszFilePath, "rb");

	if (trusted != NULL && file != NULL)
	{
		EVP_MD_CTX *context = EVP_MD_CTX_new();
		EVP_DigestInit_ex(context, EVP_sha256(), NULL);
		while ((length = fread(buffer, 1, sizeof buffer, file)) > 0)
		{
			EVP_DigestUpdate(context, buffer, length);
		}
		EVP_DigestFinal_ex(context, digest, &digestLength);
		EVP_MD_CTX_free(context);
		for (i = 0; i < 32; i++)
		{
			sprintf(hex + 2 * i, "%02x", digest[i]);
		}
		while (ret != 0 && fgets(line, sizeof line, trusted))
		{
			if (strncmp(line, hex, 64) == 0 && line[64] == ' ')
			{
				ret = 0;
			}
		}
	}
	if (trusted != NULL)
	{
		fclose(trusted);
	}
	if (file != NULL)
	{
		fclose(file);
	}
	return ret;
}

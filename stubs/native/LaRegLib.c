/* Stands in for LaRegLib.dll, the licence number library, with the exports that 004's LaRegLib.cs
   maps and the code calls. No licence number is valid here, so every machine runs as a trial. */

#include <stdio.h>
#include <stdlib.h>

/* Refuses every number (strRegNo is UTF-16); the outputs are cleared. */
int ParseRegNum(const unsigned short *strRegNo, unsigned short *uLicType, unsigned short *uQty)
{
	*uLicType = 0;
	*uQty = 0;
	return 0;
}

/* Builds the order address from its (ANSI) arguments; a null argument counts as empty. Mono frees
   a returned string with g_free, that is free(), so the address is allocated with malloc. */
char *GetOrderUrl(const char *strAffNetwork, const char *strAffId, const char *strVersion, const char *strEvalDay)
{
	const char *fmt = "http://www.eqeditor.example/order.aspx?ver=%s&evalday=%s&affnet=%s&affid=%s";
	const char *ver = strVersion ? strVersion : "";
	const char *day = strEvalDay ? strEvalDay : "";
	const char *net = strAffNetwork ? strAffNetwork : "";
	const char *id = strAffId ? strAffId : "";
	int n = snprintf(NULL, 0, fmt, ver, day, net, id) + 1;
	char *url = malloc(n);

	if (url != NULL)
		snprintf(url, n, fmt, ver, day, net, id);
	return url;
}

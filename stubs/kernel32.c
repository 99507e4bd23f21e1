/* Stand-in for kernel32.dll's SetSystemTime and SetTimeZoneInformation under Mono:
 * a zone becomes the process's TZ; the clock is left alone. */
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

typedef struct
{
	uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

/* up to StandardName */
typedef struct
{
	int32_t Bias;
	uint16_t StandardName[32];
} TIME_ZONE_INFORMATION;

int SetSystemTime(const SYSTEMTIME *st)
{
	return st->wYear >= 1601 && st->wMonth - 1u < 12 && st->wDay - 1u < 31
		&& st->wHour < 24 && st->wMinute < 60 && st->wSecond < 60 && st->wMilliseconds < 1000;
}

int SetTimeZoneInformation(const TIME_ZONE_INFORMATION *tzi)
{
	char name[33];
	int i;
	for (i = 0; i < 32 && tzi->StandardName[i] != 0; i++)
		name[i] = (char)tzi->StandardName[i];
	name[i] = 0;
	if (name[0] == 0 || setenv("TZ", name, 1) != 0)
		return 0;
	tzset();
	return 1;
}

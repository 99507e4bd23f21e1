/* Stand-in for Windows' kernel32.dll SetSystemTime and SetTimeZoneInformation under Mono:
 * the zone becomes the process's TZ; the clock is left alone, a valid time answers true. */
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

typedef struct
{
	uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

/* up to StandardName, the zone's id */
typedef struct
{
	int32_t Bias;
	uint16_t StandardName[32];
} TIME_ZONE_INFORMATION;

int SetSystemTime(const SYSTEMTIME *st)
{
	struct tm t = { 0 };
	t.tm_year = st->wYear - 1900;
	t.tm_mon = st->wMonth - 1;
	t.tm_mday = st->wDay;
	timegm(&t);
	return st->wYear >= 1601 && t.tm_mon == st->wMonth - 1 && t.tm_mday == st->wDay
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

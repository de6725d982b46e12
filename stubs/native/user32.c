/* Stands in for user32, the Windows window manager, with the calls 004 makes (Win32.cs and
   RichTextLabel.cs). It is plain: Mono's Windows Forms keeps its own windows and caret, and its
   ShowDialog already disables the owner, so this library knows no window tree. GetWindow finds no
   owner, EnableWindow and IsWindowEnabled keep the state of the handles they are given, and
   HideCaret has no caret to hide. */

#include <stdlib.h>

static void **s_arrDisabled;
static int s_nDisabled;

static int FindDisabled(void *hwnd)
{
	int i;

	for (i = 0; i < s_nDisabled; i++)
		if (s_arrDisabled[i] == hwnd)
			return i;
	return -1;
}

void *GetWindow(void *hwnd, int wCmd)
{
	return NULL;
}

/* Returns nonzero when the window was disabled before the call. */
int EnableWindow(void *hwnd, int fEnable)
{
	int i = FindDisabled(hwnd);
	void **arr;

	if (fEnable && i >= 0)
		s_arrDisabled[i] = s_arrDisabled[--s_nDisabled];
	else if (!fEnable && i < 0)
	{
		arr = realloc(s_arrDisabled, (s_nDisabled + 1) * sizeof(void *));
		if (arr != NULL)
		{
			s_arrDisabled = arr;
			s_arrDisabled[s_nDisabled++] = hwnd;
		}
	}
	return i >= 0;
}

int IsWindowEnabled(void *hwnd)
{
	return FindDisabled(hwnd) < 0;
}

int HideCaret(void *hwnd)
{
	return 0;
}

/* What the stand-ins in stubs/ share: the low arena, the window system's dispatch and printing. */
#ifndef STUBS_H
#define STUBS_H

#include <stdint.h>

/* The address of an object that the project keeps in a 4-byte field. */
#define LOW(value) ((void *)(uintptr_t)(uint32_t)(value))
#define HIGH(pointer) ((int32_t)(uintptr_t)(pointer))

void *new(uint32_t size);
void delete(void *memory);

/* Calls the procedure of window hwnd, as SendMessage does. */
int stubs_send(int hwnd, unsigned message, unsigned wParam, int lParam);

/* Prints one line to standard output at once. */
void stubs_print(const char *format, ...);

int32_t *CString_Assign_Text(int32_t *str, const char *text);

#endif

/* Stand-in for the C runtime's new and delete and a few Win32 basics. The objects that the
   project keeps in 4-byte fields must lie below 2 GiB, so new hands out zeroed blocks from one
   arena mapped at a low fixed address, and delete keeps the block for reuse. memcmp, memmove and
   atoi come from the C library itself. */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>
#include "stubs.h"

#define ARENA_SIZE 0x10000000UL
#define BUCKETS 1024

static pthread_mutex_t arena_lock = PTHREAD_MUTEX_INITIALIZER;
static char *arena, *arena_top;
/* Freed blocks by size in 16-byte steps; the last bucket holds every larger block. */
static char *free_blocks[BUCKETS];

static void map_arena(void)
{
    for (uintptr_t base = 0x10000000UL; base + ARENA_SIZE <= 0x80000000UL; base += ARENA_SIZE) {
        void *p = mmap((void *)base, ARENA_SIZE, PROT_READ | PROT_WRITE,
                       MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE | MAP_FIXED_NOREPLACE, -1, 0);
        if (p == (void *)base) {
            arena = arena_top = p;
            return;
        }
        if (p != MAP_FAILED)
            munmap(p, ARENA_SIZE);
    }
    fprintf(stderr, "stubs: no room for the arena below 2 GiB\n");
    exit(70);
}

/* Each block has a 16-byte header holding its size; a free block holds the next free one. */
void *new(uint32_t size)
{
    size_t need = size ? ((size_t)size + 15) & ~(size_t)15 : 16;
    size_t bucket = need / 16 < BUCKETS ? need / 16 : BUCKETS - 1;
    char *block = NULL;
    pthread_mutex_lock(&arena_lock);
    if (!arena)
        map_arena();
    char **link = &free_blocks[bucket];
    while (*link && *(size_t *)(*link - 16) != need)
        link = (char **)*link;
    if (*link) {
        block = *link;
        *link = *(char **)block;
    } else if (arena_top + 16 + need <= arena + ARENA_SIZE) {
        *(size_t *)arena_top = need;
        block = arena_top + 16;
        arena_top += 16 + need;
    }
    pthread_mutex_unlock(&arena_lock);
    if (!block) {
        fprintf(stderr, "stubs: the arena is full\n");
        exit(70);
    }
    return memset(block, 0, need);
}

void delete(void *memory)
{
    if (!memory)
        return;
    size_t need = *(size_t *)((char *)memory - 16);
    size_t bucket = need / 16 < BUCKETS ? need / 16 : BUCKETS - 1;
    pthread_mutex_lock(&arena_lock);
    *(char **)memory = free_blocks[bucket];
    free_blocks[bucket] = memory;
    pthread_mutex_unlock(&arena_lock);
}

void stubs_print(const char *format, ...)
{
    va_list arguments;
    va_start(arguments, format);
    vprintf(format, arguments);
    va_end(arguments);
    putchar('\n');
    fflush(stdout);
}

int lstrlenA(const char *str)
{
    return str ? (int)strlen(str) : 0;
}

/* One byte is one character here. */
char *CharNextA(char *current)
{
    return *current ? current + 1 : current;
}

int InterlockedIncrement(int *addend)
{
    return __atomic_add_fetch(addend, 1, __ATOMIC_SEQ_CST);
}

int InterlockedDecrement(int *addend)
{
    return __atomic_sub_fetch(addend, 1, __ATOMIC_SEQ_CST);
}

/* The 32-bit RTL_CRITICAL_SECTION: DebugInfo, LockCount (-1 when free), RecursionCount,
   OwningThread, LockSemaphore, SpinCount. */
void InitializeCriticalSection(int32_t *section)
{
    memset(section, 0, 24);
    section[1] = -1;
}

unsigned SleepEx(unsigned milliseconds, int alertable)
{
    usleep(milliseconds * 1000u);
    return 0;
}

void GdipFree(void *ptr)
{
    delete(ptr);
}

/* An MFC exception cannot unwind through the managed frames: it ends the process, as an
   uncaught one would. */
void AfxThrowMemoryException(void)
{
    fprintf(stderr, "Uncaught CMemoryException (HRESULT 0x8007000E)\n");
    exit(3);
}

void AfxThrowOleException(int sc)
{
    fprintf(stderr, "Uncaught COleException (HRESULT 0x%08X)\n", (unsigned)sc);
    exit(3);
}

/* Stand-in for the device library: the logger prints each text to standard output, the
   auto-reset event is a small handle into a table here, and the base transmission keeps its
   receiver and telegram factory. */
#include <errno.h>
#include <pthread.h>
#include <time.h>
#include "stubs.h"

#define EVENTS 256

static pthread_mutex_t event_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t event_changed = PTHREAD_COND_INITIALIZER;
static char event_set[EVENTS];
static int event_count;

void *VALBEMEXLogger_Construct(void *logger)
{
    return logger;
}

void VALBEMEXLogger_Log(void *logger, const char *text)
{
    stubs_print("%s", text);
}

/* The event's handle sits at +0. */
int32_t *VALBEMEXAutoResetEvent_Construct(int32_t *evt, int initialState)
{
    pthread_mutex_lock(&event_lock);
    *evt = ++event_count % EVENTS;
    event_set[*evt] = initialState != 0;
    pthread_mutex_unlock(&event_lock);
    return evt;
}

void VALBEMEXEvent_Set(int32_t *evt)
{
    pthread_mutex_lock(&event_lock);
    event_set[*evt] = 1;
    pthread_cond_broadcast(&event_changed);
    pthread_mutex_unlock(&event_lock);
}

/* Waits up to timeout ms for the event; a set event is reset as it is taken. */
unsigned char VALBEMEXEvent_Wait(int32_t *evt, unsigned timeout)
{
    struct timespec deadline;
    clock_gettime(CLOCK_REALTIME, &deadline);
    deadline.tv_sec += timeout / 1000;
    deadline.tv_nsec += (long)(timeout % 1000) * 1000000L;
    if (deadline.tv_nsec >= 1000000000L) {
        deadline.tv_sec++;
        deadline.tv_nsec -= 1000000000L;
    }
    pthread_mutex_lock(&event_lock);
    while (!event_set[*evt])
        if (pthread_cond_timedwait(&event_changed, &event_lock, &deadline) == ETIMEDOUT)
            break;
    unsigned char taken = event_set[*evt];
    event_set[*evt] = 0;
    pthread_mutex_unlock(&event_lock);
    return taken;
}

/* +0 its table, +4 the receiver, +8 the telegram factory. */
int32_t *VALBEMEXTransmission_Construct(int32_t *transmission, void *receiver, void *telegramFactory)
{
    transmission[0] = 0;
    transmission[1] = HIGH(receiver);
    transmission[2] = HIGH(telegramFactory);
    return transmission;
}

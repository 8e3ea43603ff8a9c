/* Stand-in for the Profibus DP driver and the slaves on its bus. LANRELIX_SLAVES lists the
   slaves, comma-separated, as STATION or STATION:FC2 (the FC2 address, 254 for a slave in kernel
   mode; by default the station). Each slave has 32 output bytes, which come back as its inputs,
   and records addressed by (slot, index) that keep what was written; record (0, 0) is its FC2
   address. A comm thread completes each asynchronous request about 20 ms after it was sent and
   then calls the window given to DPSetUserMsg. A return value other than 0 is an error. */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include "stubs.h"

#define NO_SUCH_SLAVE 1
#define UNKNOWN_CONNECTION 2
#define BAD_REQUEST 3
#define CONNECTIONS 256
#define QUEUE 64
#define DATA_BYTES 32

typedef struct record {
    uint8_t slot, index, length, data[255];
    struct record *next;
} record;

typedef struct {
    int present;
    uint8_t outputs[DATA_BYTES];
    record *records;
} slave;

/* A result as DPEReadResult hands it on: +0 code, +8 length, +9 data. */
typedef struct {
    int32_t code;
    uint8_t length, data[255];
    struct timespec due;
} result;

static pthread_mutex_t bus_lock = PTHREAD_MUTEX_INITIALIZER;
static slave slaves[256];
static int connection_station[CONNECTIONS], connection_count;
static result queue[QUEUE];
static unsigned queue_head, queue_due, queue_tail;
static pthread_t comm_thread;
static volatile int comm_running;
static int user_window, user_message, user_wParam, user_lParam;

static record *find_record(slave *s, uint8_t slot, uint8_t index)
{
    for (record *r = s->records; r; r = r->next)
        if (r->slot == slot && r->index == index)
            return r;
    return NULL;
}

static void store_record(slave *s, uint8_t slot, uint8_t index, uint8_t length, const uint8_t *data)
{
    record *r = find_record(s, slot, index);
    if (!r) {
        r = calloc(1, sizeof *r);
        r->slot = slot;
        r->index = index;
        r->next = s->records;
        s->records = r;
    }
    r->length = length;
    memcpy(r->data, data, length);
}

unsigned DPInit(const char *DLLPath, const char *DriverName)
{
    const char *list = getenv("LANRELIX_SLAVES");
    pthread_mutex_lock(&bus_lock);
    for (const char *p = list ? list : ""; *p; p += *p == ',') {
        char *end;
        long station = strtol(p, &end, 10);
        long fc2 = *end == ':' ? strtol(end + 1, &end, 10) : station;
        if (end == p || station < 0 || station > 255)
            break;
        slaves[station].present = 1;
        uint8_t address = (uint8_t)fc2;
        store_record(&slaves[station], 0, 0, 1, &address);
        p = end;
    }
    pthread_mutex_unlock(&bus_lock);
    return 0;
}

/* Cyclic data, as ProfiBusInterface_BihlUndWiedemann reads DP_DATA: +521 output length,
   +522 outputs, +778 input length, +779 inputs. */
unsigned DPReadSlaveData(uint8_t SlaveAddr, uint8_t *pDP_Data, int no_update)
{
    if (!slaves[SlaveAddr].present)
        return NO_SUCH_SLAVE;
    pthread_mutex_lock(&bus_lock);
    pDP_Data[521] = pDP_Data[778] = DATA_BYTES;
    memcpy(pDP_Data + 522, slaves[SlaveAddr].outputs, DATA_BYTES);
    memcpy(pDP_Data + 779, slaves[SlaveAddr].outputs, DATA_BYTES);
    pthread_mutex_unlock(&bus_lock);
    return 0;
}

unsigned DPWriteSlaveData(uint8_t SlaveAddr, uint8_t *pDP_Data)
{
    if (!slaves[SlaveAddr].present)
        return NO_SUCH_SLAVE;
    pthread_mutex_lock(&bus_lock);
    memcpy(slaves[SlaveAddr].outputs, pDP_Data + 522, pDP_Data[521] < DATA_BYTES ? pDP_Data[521] : DATA_BYTES);
    pthread_mutex_unlock(&bus_lock);
    return 0;
}

/* Queues a result that completes in 20 ms; called with bus_lock held. */
static unsigned complete_later(int32_t code, uint8_t length, const uint8_t *data)
{
    if (queue_tail - queue_head == QUEUE)
        return BAD_REQUEST;
    result *r = &queue[queue_tail++ % QUEUE];
    r->code = code;
    r->length = length;
    memcpy(r->data, data, length);
    clock_gettime(CLOCK_MONOTONIC, &r->due);
    r->due.tv_nsec += 20000000L;
    if (r->due.tv_nsec >= 1000000000L) {
        r->due.tv_sec++;
        r->due.tv_nsec -= 1000000000L;
    }
    return 0;
}

unsigned DPECreateConnection(uint32_t *cid)
{
    pthread_mutex_lock(&bus_lock);
    unsigned error = connection_count + 1 < CONNECTIONS ? 0 : BAD_REQUEST;
    if (!error) {
        *cid = (uint32_t)++connection_count;
        connection_station[*cid] = -1;
    }
    pthread_mutex_unlock(&bus_lock);
    return error;
}

/* A request: +0 connection, +4 kind (2 resolve the slave at +8 onto the connection, 4 read,
   5 write), +8 slot, +9 index, +10 length, +11 data. Results: resolve 0, read 2 (3 when the
   record is missing), write 4. */
unsigned DPESendRequest(uint8_t *request)
{
    uint32_t connection = *(uint32_t *)request;
    int32_t kind = *(int32_t *)(request + 4);
    uint8_t slot = request[8], index = request[9], length = request[10];
    unsigned error = 0;
    pthread_mutex_lock(&bus_lock);
    if (connection == 0 || connection > (uint32_t)connection_count)
        error = UNKNOWN_CONNECTION;
    else if (kind == 2) {
        if (!slaves[slot].present)
            error = NO_SUCH_SLAVE;
        else {
            connection_station[connection] = slot;
            error = complete_later(0, 0, NULL);
        }
    } else if ((kind == 4 || kind == 5) && connection_station[connection] < 0)
        error = NO_SUCH_SLAVE;
    else if (kind == 4) {
        record *r = find_record(&slaves[connection_station[connection]], slot, index);
        error = r ? complete_later(2, r->length < length ? r->length : length, r->data) : complete_later(3, 0, NULL);
    } else if (kind == 5) {
        store_record(&slaves[connection_station[connection]], slot, index, length, request + 11);
        error = complete_later(4, length, request + 11);
    } else
        error = BAD_REQUEST;
    pthread_mutex_unlock(&bus_lock);
    return error;
}

/* Closing a slave completes with code 2. */
unsigned DPCloseSlave(uint8_t SlaveAddr)
{
    if (!slaves[SlaveAddr].present)
        return NO_SUCH_SLAVE;
    pthread_mutex_lock(&bus_lock);
    unsigned error = complete_later(2, 0, NULL);
    pthread_mutex_unlock(&bus_lock);
    return error;
}

unsigned DPEReadResult(uint8_t *out)
{
    unsigned error = BAD_REQUEST;
    pthread_mutex_lock(&bus_lock);
    if (queue_head != queue_due) {
        result *r = &queue[queue_head++ % QUEUE];
        *(int32_t *)out = r->code;
        out[8] = r->length;
        memcpy(out + 9, r->data, r->length);
        error = 0;
    }
    pthread_mutex_unlock(&bus_lock);
    return error;
}

unsigned DPSetUserMsg(void *hWnd, unsigned msg_id, unsigned wPar, unsigned lPar)
{
    user_window = HIGH(hWnd);
    user_message = (int)msg_id;
    user_wParam = (int)wPar;
    user_lParam = (int)lPar;
    return 0;
}

/* Each result that falls due becomes readable, and the window hears of it. */
static void *communicate(void *unused)
{
    while (comm_running) {
        struct timespec now;
        int ready = 0;
        usleep(2000);
        clock_gettime(CLOCK_MONOTONIC, &now);
        pthread_mutex_lock(&bus_lock);
        while (queue_due != queue_tail && (queue[queue_due % QUEUE].due.tv_sec < now.tv_sec ||
               (queue[queue_due % QUEUE].due.tv_sec == now.tv_sec && queue[queue_due % QUEUE].due.tv_nsec <= now.tv_nsec))) {
            queue_due++;
            ready++;
        }
        pthread_mutex_unlock(&bus_lock);
        for (; ready > 0 && user_window; ready--)
            stubs_send(user_window, (unsigned)user_message, (unsigned)user_wParam, user_lParam);
    }
    return NULL;
}

unsigned DPEnableCommThread(int fEnable)
{
    if (fEnable && !comm_running) {
        comm_running = 1;
        pthread_create(&comm_thread, NULL, communicate, NULL);
    } else if (!fEnable && comm_running) {
        comm_running = 0;
        pthread_join(comm_thread, NULL);
    }
    return 0;
}

unsigned DPExit(void)
{
    return DPEnableCommThread(0);
}

/*
 * Stand-in for the Windows MIDI input device (winmm.dll), with the entry points that
 * NativeMethods2 declares; built as libwinmm.so beside the tests. It has one device, id 0, and
 * refuses any other id with MMSYSERR_BADDEVICEID. Once started, it reads the file that the
 * environment variable WINMM_STUB_INPUT names and hands each line's short message to the
 * callback, from a thread of its own as winmm does, until it is stopped, reset or closed.
 * A line reads "<milliseconds after start> <message in hex>", with "error" after it for a
 * message that arrives as MIM_ERROR rather than MIM_DATA; the milliseconds are its time stamp.
 */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_BADDEVICEID 2
#define MMSYSERR_INVALHANDLE 5
#define MMSYSERR_INVALFLAG 10
#define MMSYSERR_INVALPARAM 11
#define CALLBACK_FUNCTION 0x30000
#define MIM_DATA 0x3C3
#define MIM_ERROR 0x3C5

typedef void (*midi_in_proc)(void *handle, unsigned int message, uintptr_t instance,
                             uintptr_t param1, uintptr_t param2);

typedef struct {
    uint16_t wMid;
    uint16_t wPid;
    uint32_t vDriverVersion;
    uint16_t szPname[32];
    uint32_t dwSupport;
} MIDIINCAPSW;

typedef struct {
    midi_in_proc callback;
    uintptr_t instance;
    pthread_t thread;
    pthread_mutex_t lock;
    pthread_cond_t wake;
    int running;
} midi_in;

static const char device_name[] = "Stand-in MIDI input";

unsigned int midiInGetNumDevs(void)
{
    return 1;
}

unsigned int midiInGetDevCapsW(uintptr_t id, MIDIINCAPSW *caps, unsigned int size)
{
    if (id != 0)
        return MMSYSERR_BADDEVICEID;
    if (caps == NULL || size < sizeof(MIDIINCAPSW))
        return MMSYSERR_INVALPARAM;
    memset(caps, 0, sizeof(MIDIINCAPSW));
    for (size_t i = 0; device_name[i] != '\0'; i++)
        caps->szPname[i] = (uint16_t)device_name[i];
    return MMSYSERR_NOERROR;
}

unsigned int midiInOpen(midi_in **handle, uintptr_t id, uintptr_t callback, uintptr_t instance,
                        uint32_t flags)
{
    if (handle == NULL)
        return MMSYSERR_INVALPARAM;
    if (id != 0)
        return MMSYSERR_BADDEVICEID;
    if (flags != CALLBACK_FUNCTION || callback == 0)
        return MMSYSERR_INVALFLAG;
    midi_in *device = calloc(1, sizeof(midi_in));
    pthread_condattr_t attr;
    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_cond_init(&device->wake, &attr);
    pthread_condattr_destroy(&attr);
    pthread_mutex_init(&device->lock, NULL);
    device->callback = (midi_in_proc)callback;
    device->instance = instance;
    *handle = device;
    return MMSYSERR_NOERROR;
}

static void *deliver(void *arg)
{
    midi_in *device = arg;
    const char *path = getenv("WINMM_STUB_INPUT");
    FILE *input = path ? fopen(path, "r") : NULL;
    struct timespec start;
    clock_gettime(CLOCK_MONOTONIC, &start);
    char line[256];
    while (input != NULL && fgets(line, sizeof line, input) != NULL) {
        unsigned long at, message;
        char kind[16] = "";
        if (sscanf(line, "%lu %lx %15s", &at, &message, kind) < 2)
            continue;
        struct timespec due = start;
        due.tv_sec += at / 1000;
        due.tv_nsec += (long)(at % 1000) * 1000000L;
        if (due.tv_nsec >= 1000000000L) {
            due.tv_sec++;
            due.tv_nsec -= 1000000000L;
        }
        pthread_mutex_lock(&device->lock);
        while (device->running && pthread_cond_timedwait(&device->wake, &device->lock, &due) != ETIMEDOUT)
            ;
        int running = device->running;
        pthread_mutex_unlock(&device->lock);
        if (!running)
            break;
        device->callback(device, strcmp(kind, "error") == 0 ? MIM_ERROR : MIM_DATA,
                         device->instance, message, at);
    }
    if (input != NULL)
        fclose(input);
    return NULL;
}

unsigned int midiInStart(midi_in *device)
{
    if (device == NULL)
        return MMSYSERR_INVALHANDLE;
    if (!device->running) {
        device->running = 1;
        pthread_create(&device->thread, NULL, deliver, device);
    }
    return MMSYSERR_NOERROR;
}

unsigned int midiInStop(midi_in *device)
{
    if (device == NULL)
        return MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&device->lock);
    int was_running = device->running;
    device->running = 0;
    pthread_cond_signal(&device->wake);
    pthread_mutex_unlock(&device->lock);
    if (was_running)
        pthread_join(device->thread, NULL);
    return MMSYSERR_NOERROR;
}

unsigned int midiInReset(midi_in *device)
{
    return midiInStop(device);
}

unsigned int midiInClose(midi_in *device)
{
    if (device == NULL)
        return MMSYSERR_INVALHANDLE;
    midiInStop(device);
    pthread_cond_destroy(&device->wake);
    pthread_mutex_destroy(&device->lock);
    free(device);
    return MMSYSERR_NOERROR;
}

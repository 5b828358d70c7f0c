/*
 * Stand-in for the native reader that NativeBufferReader feeds (datareader.dll, declared by
 * NativeMethods); built as libdatareader.so beside the tests. Any non-zero instance pointer is
 * taken as a reader and a zero one is refused. Initialize checks the descriptor's size and
 * signature and keeps the descriptor; UpdateStatus reads the whole buffer and sets EndOfBuffer
 * in the kept descriptor's flags; Uninitialize forgets the reader.
 */
#include <stddef.h>
#include <stdint.h>

#define STATUS_SUCCESS 0
#define STATUS_NO_READER 1
#define STATUS_BAD_DESCRIPTOR 2
#define STATUS_NOT_INITIALIZED 3
#define STATUS_TOO_MANY_READERS 4

#define DATA_READER_ARG_SIGNATURE 1
#define END_OF_BUFFER 1
#define MAX_READERS 64

typedef struct {
    unsigned char *pBuf;
    int32_t nNumBytes;
    uint64_t ullDATA_READER_ARG_SIGNATURE;
    void *pDataReaderArg;
    uint32_t ulFlags;
} DATA_READER_ARGS;

static struct {
    void *instance;
    DATA_READER_ARGS *args;
    uint32_t checksum;
} readers[MAX_READERS];

static int find(void *instance)
{
    for (int i = 0; i < MAX_READERS; i++)
        if (readers[i].instance == instance)
            return i;
    return -1;
}

/* The slot of an initialised reader; -1, with the failing status, for any other instance. */
static int initialized(void *instance, int *status)
{
    int slot = instance == NULL ? -1 : find(instance);
    *status = instance == NULL ? STATUS_NO_READER : slot < 0 ? STATUS_NOT_INITIALIZED : STATUS_SUCCESS;
    return slot;
}

int Initialize(void *instance, DATA_READER_ARGS *args, int size)
{
    if (instance == NULL)
        return STATUS_NO_READER;
    if (args == NULL || size != (int)sizeof(DATA_READER_ARGS) || args->pBuf == NULL
        || args->ullDATA_READER_ARG_SIGNATURE != DATA_READER_ARG_SIGNATURE)
        return STATUS_BAD_DESCRIPTOR;
    int slot = find(instance);
    if (slot < 0 && (slot = find(NULL)) < 0)
        return STATUS_TOO_MANY_READERS;
    readers[slot].instance = instance;
    readers[slot].args = args;
    readers[slot].checksum = 0;
    return STATUS_SUCCESS;
}

int UpdateStatus(void *instance, DATA_READER_ARGS *args, int size)
{
    (void)args;
    (void)size;
    int status, slot = initialized(instance, &status);
    if (slot < 0)
        return status;
    DATA_READER_ARGS *kept = readers[slot].args;
    for (int i = 0; i < kept->nNumBytes; i++)
        readers[slot].checksum = readers[slot].checksum * 31 + kept->pBuf[i];
    kept->ulFlags |= END_OF_BUFFER;
    return STATUS_SUCCESS;
}

int Uninitialize(void *instance, DATA_READER_ARGS *args, int size)
{
    (void)args;
    (void)size;
    int status, slot = initialized(instance, &status);
    if (slot < 0)
        return status;
    readers[slot].instance = NULL;
    readers[slot].args = NULL;
    return STATUS_SUCCESS;
}

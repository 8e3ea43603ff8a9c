/* Stand-in for ATL's CString and the std::string that LogicError_What reads. A CString is 4 bytes
   holding the address of its characters; 16 bytes before them sits its header: +0 string manager,
   +4 length, +8 allocated length, +12 reference count. A std::string holds the address of its
   characters at +0. */
#include <string.h>
#include "stubs.h"

typedef struct {
    int32_t manager, length, allocated, references;
} string_data;

#define DATA(str) ((string_data *)LOW(*(str)) - 1)

static int32_t make(const char *text)
{
    int32_t length = text ? (int32_t)strlen(text) : 0;
    string_data *data = new(sizeof(string_data) + length + 1);
    data->length = data->allocated = length;
    data->references = 1;
    memcpy(data + 1, text, length);
    return HIGH(data + 1);
}

static void release(string_data *data)
{
    if (__atomic_sub_fetch(&data->references, 1, __ATOMIC_SEQ_CST) <= 0)
        delete(data);
}

int32_t *CString_Construct(int32_t *str)
{
    *str = make("");
    return str;
}

int32_t *CString_Construct_Text(int32_t *str, const char *text)
{
    *str = make(text);
    return str;
}

/* A copy shares the data and adds a reference. */
int32_t *CString_Construct_Copy(int32_t *str, int32_t *source)
{
    __atomic_add_fetch(&DATA(source)->references, 1, __ATOMIC_SEQ_CST);
    *str = *source;
    return str;
}

int32_t *CSimpleString_Construct(int32_t *str, int32_t *source)
{
    return CString_Construct_Copy(str, source);
}

void CString_Destruct(int32_t *str)
{
    release(DATA(str));
}

int32_t *CString_Assign_Text(int32_t *str, const char *text)
{
    string_data *old = DATA(str);
    *str = make(text);
    release(old);
    return str;
}

const char *CSimpleString_GetString(int32_t *str)
{
    return LOW(*str);
}

int CSimpleString_GetLength(int32_t *str)
{
    return DATA(str)->length;
}

const char *StdString_CStr(int32_t *str)
{
    return LOW(*str);
}

/* Stand-in for MFC and the window system. Windows are records with small handles; a dialog's
   record points to its CWnd, whose +0 holds the address of its table (slot 0 the window
   procedure, slot 1 DoDataExchange) and +32 its handle. CDialog_DoModal reads the user's actions
   from standard input, one a line, and each change a person would see is printed as a line. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "stubs.h"

#define WM_DESTROY 2
#define WM_QUERYDRAGICON 55
#define WM_INITDIALOG 272
#define WM_COMMAND 273
#define WM_SYSCOMMAND 274
#define WM_TIMER 275
#define TBM_GETPOS 1024
#define TBM_SETPOS 1029
#define CB_ADDSTRING 323
#define CB_GETCURSEL 327
#define CB_SETCURSEL 334
#define CBN_SELCHANGE 1
#define WINDOWS 512
#define ITEMS 16
#define TIMERS 4

typedef int (*window_procedure)(void *wnd, unsigned message, unsigned wParam, int lParam);
typedef void (*data_exchange)(void *wnd, void *pDX);

typedef struct {
    int used, parent, id, visible, enabled;
    char *cwnd;
    char text[256];
    char items[ITEMS][64];
    int item_count, selection;
    int range_min, range_max, position;
    int timers[TIMERS], timer_count;
    int ended, result;
} window;

/* +0 save and validate, +4 the dialog */
typedef struct {
    int32_t save, dialog;
} data_exchange_t;

static window windows[WINDOWS];
static int icon_count;

/* The message being handled on this thread, for CWnd_Default. */
static __thread struct {
    unsigned message, wParam;
} current;

static int handle_of(void *cwnd)
{
    return *(int32_t *)((char *)cwnd + 32);
}

static int create_window(int parent, int id, char *cwnd)
{
    for (int hwnd = 1; hwnd < WINDOWS; hwnd++)
        if (!windows[hwnd].used) {
            window *w = &windows[hwnd];
            memset(w, 0, sizeof *w);
            w->used = w->visible = w->enabled = 1;
            w->parent = parent;
            w->id = id;
            w->selection = -1;
            w->range_max = 100;
            w->cwnd = cwnd;
            return hwnd;
        }
    fprintf(stderr, "stubs: too many windows\n");
    exit(70);
}

static int existing_child(int parent, int id)
{
    for (int hwnd = 1; hwnd < WINDOWS; hwnd++)
        if (windows[hwnd].used && windows[hwnd].parent == parent && windows[hwnd].id == id)
            return hwnd;
    return 0;
}

/* The child id of dialog parent, made when it is first named. */
static int child(int parent, int id)
{
    int hwnd = existing_child(parent, id);
    return hwnd ? hwnd : create_window(parent, id, NULL);
}

/* A control is named as dialog/control in what is printed. */
static void print_change(int hwnd, const char *what)
{
    stubs_print("%d/%d %s", windows[windows[hwnd].parent].id, windows[hwnd].id, what);
}

static void set_text(int hwnd, const char *text)
{
    char line[300];
    if (strcmp(windows[hwnd].text, text) == 0)
        return;
    snprintf(windows[hwnd].text, sizeof windows[hwnd].text, "%s", text);
    snprintf(line, sizeof line, "text \"%s\"", windows[hwnd].text);
    print_change(hwnd, line);
}

static void set_selection(int hwnd, int index)
{
    char line[100];
    window *w = &windows[hwnd];
    if (index < 0 || index >= w->item_count)
        index = -1;
    if (w->selection == index)
        return;
    w->selection = index;
    snprintf(line, sizeof line, "selected %d \"%s\"", index, index < 0 ? "" : w->items[index]);
    print_change(hwnd, line);
}

static void set_position(int hwnd, int position)
{
    char line[40];
    window *w = &windows[hwnd];
    position = position < w->range_min ? w->range_min : position > w->range_max ? w->range_max : position;
    if (w->position == position)
        return;
    w->position = position;
    snprintf(line, sizeof line, "position %d", position);
    print_change(hwnd, line);
}

int stubs_send(int hwnd, unsigned message, unsigned wParam, int lParam)
{
    char *cwnd = windows[hwnd].cwnd;
    window_procedure procedure = *(window_procedure *)LOW(*(int32_t *)cwnd);
    typeof(current) saved = current;
    current.message = message;
    current.wParam = wParam;
    int result = procedure(cwnd, message, wParam, lParam);
    current = saved;
    return result;
}

static void exchange(char *dialog, int save)
{
    data_exchange_t dx = {save, HIGH(dialog)};
    data_exchange procedure = ((data_exchange *)LOW(*(int32_t *)dialog))[1];
    procedure(dialog, &dx);
}

static void end_dialog(int hwnd, int result)
{
    windows[hwnd].ended = 1;
    windows[hwnd].result = result;
}

void *CWnd_Construct(char *wnd)
{
    *(int32_t *)(wnd + 32) = 0;
    return wnd;
}

/* +84 the template, +88 the parent. */
void *CDialog_Construct(char *dialog, unsigned templateId, void *parent)
{
    CWnd_Construct(dialog);
    *(int32_t *)(dialog + 84) = (int32_t)templateId;
    *(int32_t *)(dialog + 88) = HIGH(parent);
    return dialog;
}

void CDialog_Destruct(char *dialog)
{
}

void *CWinApp_Construct(void *app, const char *appName)
{
    return app;
}

void CWinApp_Cleanup(void *app)
{
}

int CDialog_OnInitDialog(char *dialog)
{
    exchange(dialog, 0);
    return 1;
}

void CDialog_OnOK(char *dialog)
{
    exchange(dialog, 1);
    end_dialog(handle_of(dialog), 1);
}

/* OK and Cancel end the dialog, WM_INITDIALOG loads its data; the rest needs nothing. */
int CWnd_Default(char *wnd)
{
    if (current.message == WM_INITDIALOG)
        return CDialog_OnInitDialog(wnd);
    if (current.message == WM_COMMAND && current.wParam == 1)
        CDialog_OnOK(wnd);
    else if (current.message == WM_COMMAND && current.wParam == 2)
        end_dialog(handle_of(wnd), 2);
    return 0;
}

/* A user action on a control is refused while it is hidden or disabled. */
static int reachable(int hwnd)
{
    if (hwnd && !windows[hwnd].visible)
        print_change(hwnd, "is hidden");
    else if (hwnd && !windows[hwnd].enabled)
        print_change(hwnd, "is disabled");
    else
        return 1;
    return 0;
}

static void act(int dialog, char *line)
{
    char action[16] = "", text[256] = "";
    int id = 0, value = 0, control;
    line[strcspn(line, "\r\n")] = 0;
    if (sscanf(line, "%15s %d", action, &id) < 1)
        return;
    control = existing_child(dialog, id);
    if (strcmp(action, "click") == 0) {
        if (reachable(control))
            stubs_send(dialog, WM_COMMAND, (unsigned)id, control);
    } else if (strcmp(action, "select") == 0 && sscanf(line, "%*s %*d %d", &value) == 1) {
        if (reachable(control)) {
            set_selection(child(dialog, id), value);
            stubs_send(dialog, WM_COMMAND, (unsigned)(CBN_SELCHANGE << 16 | id), child(dialog, id));
        }
    } else if (strcmp(action, "type") == 0) {
        sscanf(line, "%*s %*d %255[^\n]", text);
        if (reachable(control))
            set_text(child(dialog, id), text);
    } else if (strcmp(action, "slide") == 0 && sscanf(line, "%*s %*d %d", &value) == 1) {
        if (reachable(control))
            set_position(child(dialog, id), value);
    } else if (strcmp(action, "menu") == 0)
        stubs_send(dialog, WM_SYSCOMMAND, (unsigned)id, 0);
    else if (strcmp(action, "drag") == 0)
        stubs_print("drag: icon %d", stubs_send(dialog, WM_QUERYDRAGICON, 0, 0));
    else
        stubs_print("unknown action: %s", line);
}

/* Runs the dialog until it ends; at the end of input each open dialog is cancelled. */
int CDialog_DoModal(char *dialog)
{
    char line[512];
    int id = *(int32_t *)(dialog + 84);
    int hwnd = create_window(0, id, dialog);
    window *w = &windows[hwnd];
    *(int32_t *)(dialog + 32) = hwnd;
    stubs_print("dialog %d opened", id);
    stubs_send(hwnd, WM_INITDIALOG, 0, 0);
    while (!w->ended) {
        for (int i = 0; i < w->timer_count && !w->ended; i++)
            stubs_send(hwnd, WM_TIMER, (unsigned)w->timers[i], 0);
        if (w->ended)
            break;
        if (!fgets(line, sizeof line, stdin))
            end_dialog(hwnd, 2);
        else
            act(hwnd, line);
    }
    stubs_send(hwnd, WM_DESTROY, 0, 0);
    stubs_print("dialog %d closed (%d)", id, w->result);
    for (int other = 1; other < WINDOWS; other++)
        if (windows[other].parent == hwnd)
            windows[other].used = 0;
    w->used = 0;
    *(int32_t *)(dialog + 32) = 0;
    return w->result;
}

/* The temporary CWnd of a child that no member control is bound to lives in the arena. */
void *CWnd_GetDlgItem(char *wnd, int nID)
{
    int hwnd = child(handle_of(wnd), nID);
    if (!windows[hwnd].cwnd) {
        windows[hwnd].cwnd = new(84);
        *(int32_t *)(windows[hwnd].cwnd + 32) = hwnd;
    }
    return windows[hwnd].cwnd;
}

void DDX_Control(data_exchange_t *pDX, int nIDC, char *control)
{
    int hwnd = child(handle_of(LOW(pDX->dialog)), nIDC);
    windows[hwnd].cwnd = control;
    *(int32_t *)(control + 32) = hwnd;
}

void DDX_Text(data_exchange_t *pDX, int nIDC, int32_t *value)
{
    int hwnd = child(handle_of(LOW(pDX->dialog)), nIDC);
    if (pDX->save)
        CString_Assign_Text(value, windows[hwnd].text);
    else
        set_text(hwnd, LOW(*value));
}

int CWnd_ShowWindow(char *wnd, int nCmdShow)
{
    window *w = &windows[handle_of(wnd)];
    int was_visible = w->visible;
    w->visible = nCmdShow != 0;
    if (w->visible != was_visible)
        print_change(handle_of(wnd), w->visible ? "shown" : "hidden");
    return was_visible;
}

int EnableWindow(void *hWnd, int bEnable)
{
    int hwnd = HIGH(hWnd);
    int was_disabled = !windows[hwnd].enabled;
    windows[hwnd].enabled = bEnable != 0;
    if (windows[hwnd].enabled == was_disabled)
        print_change(hwnd, bEnable ? "enabled" : "disabled");
    return was_disabled;
}

void CWnd_SetWindowText(char *wnd, const char *lpsz)
{
    set_text(handle_of(wnd), lpsz);
}

void CWnd_GetWindowText(char *wnd, int32_t *lpszString)
{
    CString_Assign_Text(lpszString, windows[handle_of(wnd)].text);
}

int CWnd_MessageBox(void *wnd, const char *text, const char *caption, unsigned type)
{
    stubs_print("message box: %s", text);
    return 1;
}

int SendMessageA(void *hWnd, unsigned Msg, unsigned wParam, int lParam)
{
    int hwnd = HIGH(hWnd);
    window *w = &windows[hwnd];
    switch (Msg) {
    case CB_ADDSTRING:
        if (w->item_count == ITEMS)
            return -1;
        snprintf(w->items[w->item_count], sizeof w->items[0], "%s", (char *)LOW(lParam));
        return w->item_count++;
    case CB_SETCURSEL:
        set_selection(hwnd, (int)wParam);
        return w->selection;
    case CB_GETCURSEL:
        return w->selection;
    case TBM_SETPOS:
        set_position(hwnd, lParam);
        return 0;
    case TBM_GETPOS:
        return w->position;
    }
    return 0;
}

void CSliderCtrl_SetRange(char *slider, int minimum, int maximum, int redraw)
{
    window *w = &windows[handle_of(slider)];
    w->range_min = minimum;
    w->range_max = maximum;
    set_position(handle_of(slider), w->position);
}

void *LoadIconA(void *hInstance, const char *lpIconName)
{
    return LOW(++icon_count);
}

unsigned SetTimer(void *hWnd, unsigned nIDEvent, unsigned uElapse, void *lpTimerFunc)
{
    window *w = &windows[HIGH(hWnd)];
    if (w->timer_count < TIMERS)
        w->timers[w->timer_count++] = (int)nIDEvent;
    return nIDEvent;
}

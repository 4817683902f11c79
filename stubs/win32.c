/*
 * 替身: 在 Linux 上代替 Windows 的 kernel32.dll 与 user32.dll 中本程序用到的函数。
 * 构建时编译为 libwin32.so 放在程序旁, Vanara.PInvoke.Kernel32.dll.config 与 EFTool.exe.config 的 dllmap 指向它。
 *   GetAsyncKeyState: 通过 dlopen 的 libX11.so.6 用 XQueryKeymap 读取 X 服务器的按键状态
 *   OpenProcess / GetProcessId / GetExitCodeProcess / CloseHandle: 以 /proc 与 kill 实现
 *   GetSystemWow64DirectoryA/W: 返回 0, 供 Vanara 的静态构造函数调用
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>

#define STATUS_PENDING 259

typedef struct { int pid; } process_handle;

/* ---------- user32 ---------- */

static void *display;
static int (*x_query_keymap)(void *, char *);
static unsigned char (*x_keysym_to_keycode)(void *, unsigned long);
static unsigned char was_down[256];

/* 把 virtual_key.csv 中的虚拟键码映射为 X keysym, 未知键返回 0 */
static unsigned long vk_to_keysym(int vk)
{
    if (vk >= 0x70 && vk <= 0x7B) return 0xFFBE + (vk - 0x70); /* F1-F12 */
    if (vk >= 0x30 && vk <= 0x39) return vk;                     /* 0-9 */
    if (vk >= 0x41 && vk <= 0x5A) return vk + 0x20;              /* A-Z -> a-z */
    if (vk >= 0x60 && vk <= 0x69) return 0xFFB0 + (vk - 0x60); /* NumPad0-9 */
    return 0;
}

short GetAsyncKeyState(int vk)
{
    if (!display)
    {
        void *x11 = dlopen("libX11.so.6", RTLD_NOW);
        void *(*open_display)(const char *) = x11 ? dlsym(x11, "XOpenDisplay") : NULL;
        if (!open_display || !(display = open_display(NULL))) return 0;
        x_query_keymap = dlsym(x11, "XQueryKeymap");
        x_keysym_to_keycode = dlsym(x11, "XKeysymToKeycode");
    }
    unsigned long keysym = vk_to_keysym(vk);
    unsigned char keycode = keysym ? x_keysym_to_keycode(display, keysym) : 0;
    if (vk < 0 || vk > 255 || !keycode) return 0;

    char keys[32];
    x_query_keymap(display, keys);
    int down = (keys[keycode / 8] >> (keycode % 8)) & 1;
    int pressed = down && !was_down[vk];
    was_down[vk] = down;
    return (short)((down ? 0x8000 : 0) | pressed);
}

/* ---------- kernel32 ---------- */

/* 进程是否仍在运行 (僵尸进程视为已退出) */
static int is_running(int pid)
{
    char path[64], state = 0;
    snprintf(path, sizeof path, "/proc/%d/stat", pid);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    if (fscanf(f, "%*d (%*[^)]) %c", &state) != 1) state = 0;
    fclose(f);
    return state && state != 'Z' && state != 'X';
}

void *OpenProcess(unsigned int access, int inherit, unsigned int pid)
{
    if (!pid || !is_running(pid)) return NULL;
    process_handle *handle = malloc(sizeof *handle);
    handle->pid = pid;
    return handle;
}

unsigned int GetProcessId(void *handle)
{
    return handle ? ((process_handle *)handle)->pid : 0;
}

int GetExitCodeProcess(void *handle, unsigned int *exit_code)
{
    if (!handle) return 0;
    int pid = ((process_handle *)handle)->pid;
    if (is_running(pid))
    {
        *exit_code = STATUS_PENDING;
        return 1;
    }
    /* 子进程尚未被回收时读取退出码但不回收, 否则为 0 */
    siginfo_t info = {0};
    *exit_code = waitid(P_PID, pid, &info, WEXITED | WNOHANG | WNOWAIT) == 0 && info.si_pid == pid
        ? (unsigned int)info.si_status : 0;
    return 1;
}

int CloseHandle(void *handle)
{
    free(handle);
    return 1;
}

unsigned int GetSystemWow64DirectoryW(void *buffer, unsigned int size) { return 0; }
unsigned int GetSystemWow64DirectoryA(void *buffer, unsigned int size) { return 0; }

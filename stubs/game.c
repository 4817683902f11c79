/*
 * 替身: 代替游戏本体 (Unity 播放器), 构建为 stubs/game/Game.exe, 旁边放一个空的 UnityPlayer.dll。
 * 启动时连接一次设置管道 (临时目录下的 CoreFxPipe_EFUnlock), 把收到的每一行设置打印出来;
 * 管道不存在或关闭后继续运行, 直到被关闭。
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

int main(void)
{
    const char *tmp = getenv("TMPDIR");
    struct sockaddr_un addr = {.sun_family = AF_UNIX};
    snprintf(addr.sun_path, sizeof addr.sun_path, "%s/CoreFxPipe_EFUnlock", tmp && *tmp ? tmp : "/tmp");
    setvbuf(stdout, NULL, _IOLBF, 0);
    printf("game started\n");

    int fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (connect(fd, (struct sockaddr *)&addr, sizeof addr) == 0)
    {
        FILE *pipe = fdopen(fd, "r");
        char line[4096];
        while (fgets(line, sizeof line, pipe))
            fputs(line, stdout);
        printf("pipe closed\n");
    }
    else
        printf("no pipe\n");

    for (;;)
        pause();
}

/* Stand-in for the Open Tibia game server (not rebuilt): says that it runs and waits until it is ended.
   Built native into stubs/otserver.exe, so that the process is listed under the name "otserver". */
#include <stdio.h>
#include <unistd.h>

int main(void)
{
    printf("OT server stand-in running\n");
    fflush(stdout);
    for (;;)
        pause();
}

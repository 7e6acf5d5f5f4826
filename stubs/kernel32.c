/* Stand-in for the one kernel32 call the program makes, CheckRemoteDebuggerPresent: Mono has no
   kernel32, so LordeFen.exe.config maps it here. A process is being debugged while
   /proc/self/status names a tracer (gdb, strace, ...). */
#include <stdio.h>
#include <string.h>

int CheckRemoteDebuggerPresent(void *process, int *present)
{
    char line[256];
    FILE *f = fopen("/proc/self/status", "r");
    if (!f) return 0;
    *present = 0;
    while (fgets(line, sizeof line, f))
        if (strncmp(line, "TracerPid:", 10) == 0) { int pid = 0; sscanf(line + 10, "%d", &pid); *present = pid != 0; }
    fclose(f);
    return 1;
}

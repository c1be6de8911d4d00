/*
 * Stand-in (stubs/) for guardxgui.dll, the product's native GUI helper, built as
 * bin/libguardxgui.so. It does the helper's work for the calls that the program makes:
 * it loads the GUI texts from the local service (GET_LANGUAGE over the pipe on
 * 127.0.0.1:32772) and keeps them as UTF-16, checks the form of an e-mail address, and
 * looks through /proc for another running instance of the program. A window title
 * cannot be seen here and is not compared; the processes that started this one
 * (xvfb-run, a shell) are not taken for another instance.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <ctype.h>
#include <dirent.h>
#include <fnmatch.h>
#include <limits.h>
#include <netinet/in.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

typedef struct {
    int fd;
    char buf[4096];
    size_t pos, len;
} guardx_pipe_client;

typedef struct {
    int id;
    uint16_t *text;
} gui_text;

static gui_text *texts = NULL;
static size_t text_count = 0;
static char language_name[256] = "";
static uint16_t empty_text[1] = {0};

void *CreateGuardxPipeClient(void)
{
    struct sockaddr_in addr;
    guardx_pipe_client *client;
    int fd = socket(AF_INET, SOCK_STREAM, 0);

    if (fd < 0)
        return NULL;
    memset(&addr, 0, sizeof(addr));
    addr.sin_family = AF_INET;
    addr.sin_port = htons(32772);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (connect(fd, (struct sockaddr *)&addr, sizeof(addr)) != 0) {
        close(fd);
        return NULL;
    }
    client = calloc(1, sizeof(*client));
    if (client == NULL) {
        close(fd);
        return NULL;
    }
    client->fd = fd;
    return client;
}

void DeleteGuardxPipeClient(void *pclient)
{
    guardx_pipe_client *client = pclient;

    if (client == NULL)
        return;
    close(client->fd);
    free(client);
}

/* One line without its line end into line; -1 when the connection ended. */
static int read_line(guardx_pipe_client *client, char *line, size_t size)
{
    size_t n = 0;

    for (;;) {
        char c;
        if (client->pos == client->len) {
            ssize_t got = recv(client->fd, client->buf, sizeof(client->buf), 0);
            if (got <= 0)
                return -1;
            client->pos = 0;
            client->len = (size_t)got;
        }
        c = client->buf[client->pos++];
        if (c == '\n')
            break;
        if (n + 1 < size)
            line[n++] = c;
    }
    if (n > 0 && line[n - 1] == '\r')
        n--;
    line[n] = '\0';
    return 0;
}

/* UTF-8 to a new zero-terminated UTF-16 string. */
static uint16_t *utf8_to_utf16(const char *s)
{
    const unsigned char *p = (const unsigned char *)s;
    uint16_t *out = malloc((strlen(s) + 1) * sizeof(uint16_t));
    size_t n = 0;

    if (out == NULL)
        return NULL;
    while (*p) {
        uint32_t cp;
        int more;
        if (*p < 0x80) {
            cp = *p; more = 0;
        } else if ((*p & 0xE0) == 0xC0) {
            cp = *p & 0x1F; more = 1;
        } else if ((*p & 0xF0) == 0xE0) {
            cp = *p & 0x0F; more = 2;
        } else {
            cp = *p & 0x07; more = 3;
        }
        p++;
        while (more-- > 0 && (*p & 0xC0) == 0x80)
            cp = (cp << 6) | (*p++ & 0x3F);
        if (cp >= 0x10000) {
            cp -= 0x10000;
            out[n++] = (uint16_t)(0xD800 | (cp >> 10));
            out[n++] = (uint16_t)(0xDC00 | (cp & 0x3FF));
        } else {
            out[n++] = (uint16_t)cp;
        }
    }
    out[n] = 0;
    return out;
}

static void clear_texts(void)
{
    size_t i;

    for (i = 0; i < text_count; i++)
        free(texts[i].text);
    free(texts);
    texts = NULL;
    text_count = 0;
}

int LoadGuiLanguage(char **language, void *pclient)
{
    guardx_pipe_client *client = pclient;
    static const char request[] = "GET_LANGUAGE\n.\n";
    char line[8192];

    if (client == NULL)
        return -1;
    if (send(client->fd, request, sizeof(request) - 1, 0) != (ssize_t)(sizeof(request) - 1))
        return -1;
    if (read_line(client, line, sizeof(line)) != 0 || atoi(line) != 100)
        return -1;

    clear_texts();
    while (read_line(client, line, sizeof(line)) == 0 && strcmp(line, ".") != 0) {
        char *eq = strchr(line, '=');
        gui_text *grown;
        if (eq == NULL)
            continue;
        *eq = '\0';
        if (strcmp(line, "LANGUAGE") == 0) {
            snprintf(language_name, sizeof(language_name), "%s", eq + 1);
            continue;
        }
        grown = realloc(texts, (text_count + 1) * sizeof(*texts));
        if (grown == NULL)
            return -1;
        texts = grown;
        texts[text_count].id = atoi(line);
        texts[text_count].text = utf8_to_utf16(eq + 1);
        text_count++;
    }
    *language = language_name;
    return 0;
}

const uint16_t *GetGuiLanguageString(int textid)
{
    size_t i;

    for (i = 0; i < text_count; i++)
        if (texts[i].id == textid && texts[i].text != NULL)
            return texts[i].text;
    return empty_text;
}

int isMail(const char *value)
{
    const char *at, *dot;

    if (value == NULL || strchr(value, ' ') != NULL)
        return 0;
    at = strchr(value, '@');
    if (at == NULL || at == value || strchr(at + 1, '@') != NULL)
        return 0;
    dot = strchr(at + 1, '.');
    return dot != NULL && dot != at + 1 && dot[1] != '\0';
}

/* The parent's pid of pid, 0 when unknown. */
static int parent_of(int pid)
{
    char path[64], line[256];
    int ppid = 0;
    FILE *f;

    snprintf(path, sizeof(path), "/proc/%d/status", pid);
    f = fopen(path, "r");
    if (f == NULL)
        return 0;
    while (fgets(line, sizeof(line), f) != NULL)
        if (sscanf(line, "PPid: %d", &ppid) == 1)
            break;
    fclose(f);
    return ppid;
}

static int is_ancestor(int pid)
{
    int p;

    for (p = parent_of(getpid()); p > 0; p = parent_of(p))
        if (p == pid)
            return 1;
    return 0;
}

/* Does one argument of pid name, as an absolute path, a file that fits pattern? */
static int runs_module(int pid, const char *pattern)
{
    char path[PATH_MAX], args[8192], arg_path[PATH_MAX + 64], real[PATH_MAX];
    size_t len, i;
    FILE *f;

    snprintf(path, sizeof(path), "/proc/%d/cmdline", pid);
    f = fopen(path, "r");
    if (f == NULL)
        return 0;
    len = fread(args, 1, sizeof(args) - 1, f);
    fclose(f);
    args[len] = '\0';
    for (i = 0; i < len; i += strlen(args + i) + 1) {
        if (args[i] == '/')
            snprintf(arg_path, sizeof(arg_path), "%s", args + i);
        else
            snprintf(arg_path, sizeof(arg_path), "/proc/%d/cwd/%s", pid, args + i);
        if (realpath(arg_path, real) != NULL && fnmatch(pattern, real, 0) == 0)
            return 1;
    }
    return 0;
}

void *GuardxGuiCheckIfMyappRunning(const char *title, const char *module, void *exclude)
{
    char pattern[PATH_MAX];
    struct dirent *entry;
    intptr_t found = 0;
    DIR *proc;
    size_t i;

    (void)title;
    (void)exclude;
    snprintf(pattern, sizeof(pattern), "%s", module);
    for (i = 0; pattern[i]; i++)
        if (pattern[i] == '\\')
            pattern[i] = '/';

    proc = opendir("/proc");
    if (proc == NULL)
        return NULL;
    while (found == 0 && (entry = readdir(proc)) != NULL) {
        int pid = atoi(entry->d_name);
        if (pid <= 0 || pid == getpid() || !isdigit((unsigned char)entry->d_name[0]))
            continue;
        if (runs_module(pid, pattern) && !is_ancestor(pid))
            found = pid;
    }
    closedir(proc);
    return (void *)found;
}

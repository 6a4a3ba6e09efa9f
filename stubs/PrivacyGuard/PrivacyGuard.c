/* Stand-in for the privacy engine PrivacyGuard.dll, which on Windows reads and changes the system's privacy
   settings. Built by gcc into libPrivacyGuard.so, beside the assemblies that call it.

   It keeps the whole privacy state (categories, groups, elements, their values and presets) as one JSON document
   in the file that the environment variable PRIVACYGUARD_STATE_FILE names (by default PrivacyGuardState.json
   beside the library); until the document has been written, PrivacyGuardSeed.json beside the library stands for
   it. The document goes in and out whole, through files whose paths the caller passes, so no JSON is parsed here.
   The items that an element's action would clean are the entries of the folder named by the element's id, beside
   the state file. The exports answer 0 on success (GetActionItemsJson: the number of items), otherwise -1. */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include "../native/utf16.h"

#define PATH_SIZE 4096

static void beside_library(const char *name, char *out)
{
    Dl_info info;
    const char *slash;

    if (!dladdr((void *)beside_library, &info) || !(slash = strrchr(info.dli_fname, '/')))
        snprintf(out, PATH_SIZE, "%s", name);
    else
        snprintf(out, PATH_SIZE, "%.*s/%s", (int)(slash - info.dli_fname), info.dli_fname, name);
}

static void state_file(char *out)
{
    const char *setting = getenv("PRIVACYGUARD_STATE_FILE");

    if (setting && *setting)
        snprintf(out, PATH_SIZE, "%s", setting);
    else
        beside_library("PrivacyGuardState.json", out);
}

static int copy_file(const char *from, const char *to)
{
    char buffer[8192];
    size_t n;
    int result = 0;
    FILE *in = fopen(from, "rb"), *out;

    if (!in)
        return -1;
    out = fopen(to, "wb");
    if (!out) {
        fclose(in);
        return -1;
    }
    while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
        if (fwrite(buffer, 1, n, out) != n)
            result = -1;
    fclose(in);
    return fclose(out) == 0 ? result : -1;
}

static void write_json_string(FILE *out, const char *text)
{
    fputc('"', out);
    for (; *text; text++) {
        if (*text == '"' || *text == '\\')
            fputc('\\', out);
        fputc(*text, out);
    }
    fputc('"', out);
}

int GetPrivacyStateJson(const uint16_t *filePath)
{
    char path[PATH_SIZE], state[PATH_SIZE];

    utf16_to_utf8(filePath, path, sizeof path);
    state_file(state);
    if (access(state, R_OK) != 0)
        beside_library("PrivacyGuardSeed.json", state);
    return copy_file(state, path);
}

int SetPrivacyStateJson(const uint16_t *filePath)
{
    char path[PATH_SIZE], state[PATH_SIZE];

    utf16_to_utf8(filePath, path, sizeof path);
    state_file(state);
    return copy_file(path, state);
}

int GetActionItemsJson(const uint16_t *elementId, const uint16_t *filePath)
{
    char id[PATH_SIZE], path[PATH_SIZE], folder[PATH_SIZE], item[2 * PATH_SIZE];
    char *slash;
    struct dirent *entry;
    DIR *dir;
    FILE *out;
    int count = 0;

    utf16_to_utf8(elementId, id, sizeof id);
    utf16_to_utf8(filePath, path, sizeof path);
    state_file(folder);
    slash = strrchr(folder, '/');
    if (slash)
        *slash = '\0';
    else
        strcpy(folder, ".");
    if (strlen(folder) + strlen(id) + 2 > sizeof folder)
        return -1;
    strcat(strcat(folder, "/"), id);

    out = fopen(path, "w");
    if (!out)
        return -1;
    fputc('[', out);
    dir = opendir(folder);
    while (dir && (entry = readdir(dir)) != NULL) {
        if (strcmp(entry->d_name, ".") == 0 || strcmp(entry->d_name, "..") == 0)
            continue;
        snprintf(item, sizeof item, "%s/%s", folder, entry->d_name);
        if (count++ > 0)
            fputc(',', out);
        write_json_string(out, item);
    }
    if (dir)
        closedir(dir);
    fputc(']', out);
    return fclose(out) == 0 ? count : -1;
}

/*
 * Stand-in for the native vendor library SBlkDnld52.dll (PG5 block download), which cannot be had
 * here. Built as libSBlkDnld52.so, the name Mono resolves for DllImport("SBlkDnld52.dll").
 * Only the member the EasyUpdate wizard calls is provided: PcdCreateBackupBlockFile. It writes a
 * backup block file (.sprg) from the device's program (<device>.pcd) and the side files the wizard
 * writes just before (<device>.fwini, <device>.webini), and the <device>_info.log the wizard reads.
 *
 * .sprg layout (little endian): "SPRG", u32 version 1, u32 flags, u16 length + PCD type, then per
 * file: u8 kind (1 program, 2 firmware, 3 web), u16 length + destination name, u32 length + bytes.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <stdint.h>

#define DNLD_OK 0
#define DNLD_E_INV_FILENAME 100
#define DNLD_E_FILES_MISSING 101
#define DNLD_E_OUTPUTFILE 112
#define DNLD_BK_EXCLUDE_PROGRAM 0x20

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Reads key from [section] of an ini file; names compare without case. Returns 1 when found. */
static int ini_get(const char *path, const char *section, const char *key, char *value, size_t size)
{
    char line[1024], *s, *eq;
    int inside = 0, found = 0;
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    while (!found && fgets(line, sizeof line, f)) {
        s = trim(line);
        if (*s == '[') {
            s[strcspn(s, "]")] = 0;
            inside = strcasecmp(trim(s + 1), section) == 0;
        } else if (inside && (eq = strchr(s, '=')) != NULL) {
            *eq = 0;
            if (strcasecmp(trim(s), key) == 0) {
                snprintf(value, size, "%s", trim(eq + 1));
                found = 1;
            }
        }
    }
    fclose(f);
    return found;
}

static void put_u16(FILE *f, unsigned v) { fputc(v & 0xff, f); fputc((v >> 8) & 0xff, f); }
static void put_u32(FILE *f, uint32_t v) { put_u16(f, v & 0xffff); put_u16(f, v >> 16); }
static void put_str(FILE *f, const char *s) { put_u16(f, (unsigned)strlen(s)); fputs(s, f); }

/* Appends one file entry; returns its size, or -1 when the source cannot be read. */
static long put_entry(FILE *out, int kind, const char *dest, const char *src)
{
    char buf[4096];
    size_t n;
    long size;
    FILE *in = fopen(src, "rb");
    if (!in) return -1;
    fseek(in, 0, SEEK_END);
    size = ftell(in);
    fseek(in, 0, SEEK_SET);
    fputc(kind, out);
    put_str(out, dest);
    put_u32(out, (uint32_t)size);
    while ((n = fread(buf, 1, sizeof buf, in)) > 0) fwrite(buf, 1, n, out);
    fclose(in);
    return size;
}

/* "%Root%/x" in a web ini entry stands for the Root folder. */
static void expand_root(const char *root, const char *src, char *out, size_t size)
{
    if (strncmp(src, "%Root%", 6) == 0) snprintf(out, size, "%s%s", root, src + 6);
    else snprintf(out, size, "%s", src);
}

int PcdCreateBackupBlockFile(const char *project, const char *dest, uint32_t flags)
{
    char dir[1024], base[256], path[1400], log[1400], type[128] = "", station[32] = "", value[1024], key[32], root[1024] = "";
    const char *slash, *dot;
    int i, count, programs = 0, firmwares = 0, webfiles = 0;
    long size;
    FILE *out, *lf;

    if (!project || !*project || !dest || !*dest) return DNLD_E_INV_FILENAME;
    slash = strrchr(project, '/');
    if (!slash) slash = strrchr(project, '\\');
    snprintf(dir, sizeof dir, "%.*s", slash ? (int)(slash - project) : 1, slash ? project : ".");
    snprintf(base, sizeof base, "%s", slash ? slash + 1 : project);
    if ((dot = strrchr(base, '.')) != NULL) base[dot - base] = 0;

    snprintf(log, sizeof log, "%s/%s_info.log", dir, base);
    lf = fopen(log, "w");
    if (!lf) return DNLD_E_OUTPUTFILE;
    if (!(out = fopen(project, "rb"))) {
        fprintf(lf, "Error device file %s is missing\n", project);
        fclose(lf);
        return DNLD_E_FILES_MISSING;
    }
    fclose(out);

    snprintf(path, sizeof path, "%s/PCD.scfg", dir);
    ini_get(path, "ConfigNT", "PCDType", type, sizeof type);
    ini_get(path, "SBus", "Address", station, sizeof station);
    fprintf(lf, "PCDType=%s (PCD.scfg)\n", type);

    if (!(out = fopen(dest, "wb"))) {
        fprintf(lf, "Error output file %s cannot be written\n", dest);
        fclose(lf);
        return DNLD_E_OUTPUTFILE;
    }
    fputs("SPRG", out);
    put_u32(out, 1);
    put_u32(out, flags);
    put_str(out, type);
    fprintf(lf, "CreatePcdInfo PCD type %s\n", type);
    fprintf(lf, "CreateSBusHeader station %s\n", station);

    if (!(flags & DNLD_BK_EXCLUDE_PROGRAM)) {
        snprintf(path, sizeof path, "%s/%s.pcd", dir, base);
        if ((size = put_entry(out, 1, "PROGRAM.pcd", path)) < 0) {
            fprintf(lf, "Error program file %s is missing\n", path);
            fclose(out);
            fclose(lf);
            remove(dest);
            return DNLD_E_FILES_MISSING;
        }
        programs = 1;
        fprintf(lf, "CreateMemoryHeader program %ld bytes\n", size);
    }

    snprintf(path, sizeof path, "%s/%s.fwini", dir, base);
    count = ini_get(path, "FWFiles", "FileCnt", value, sizeof value) ? atoi(value) : 0;
    for (i = 1; i <= count; i++) {
        snprintf(key, sizeof key, "Filename%d", i);
        if (!ini_get(path, "FWFiles", key, value, sizeof value)) continue;
        slash = strrchr(value, '/');
        if ((size = put_entry(out, 2, slash ? slash + 1 : value, value)) < 0)
            fprintf(lf, "Error firmware file %s is missing\n", value);
        else
            firmwares++;
    }

    snprintf(path, sizeof path, "%s/%s.webini", dir, base);
    ini_get(path, "WebFiles", "Root", root, sizeof root);
    count = ini_get(path, "WebFiles", "FileCnt", value, sizeof value) ? atoi(value) : 0;
    for (i = 1; i <= count; i++) {
        char src[1200], dst[1200], target[1024] = "";
        snprintf(key, sizeof key, "Src%d", i);
        if (!ini_get(path, "WebFiles", key, value, sizeof value)) continue;
        expand_root(root, value, src, sizeof src);
        snprintf(key, sizeof key, "Dst%d", i);
        ini_get(path, "WebFiles", key, target, sizeof target);
        /* the file keeps its path below Root under the destination folder */
        snprintf(dst, sizeof dst, "%s%s", target, strncmp(value, "%Root%/", 7) == 0 ? value + 7 : value);
        if (put_entry(out, 3, dst, src) < 0)
            fprintf(lf, "Error web file %s is missing\n", src);
        else
            webfiles++;
    }
    /* the user database (UserDb, only when the user asked for it) keeps its path below Root */
    if (ini_get(path, "WebFiles", "UserDb", value, sizeof value)) {
        char src[1200];
        expand_root(root, value, src, sizeof src);
        if (put_entry(out, 3, strncmp(value, "%Root%/", 7) == 0 ? value + 7 : value, src) < 0)
            fprintf(lf, "Error web file %s is missing\n", src);
        else
            webfiles++;
    }
    fclose(out);

    fprintf(lf, "CreateOtherConfig program %d, firmware %d, web files %d\n", programs, firmwares, webfiles);
    fprintf(lf, "CreateValidFileBlock backup block file %s created\n", dest);
    fclose(lf);
    return DNLD_OK;
}

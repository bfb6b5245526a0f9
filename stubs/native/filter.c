/* Stand-in for Windows' filter interfaces, for Mono on Linux: query.dll LoadIFilter and shlwapi SHCreateMemStream.
   They are COM objects that Mono wraps from their native pointers. The IFilter (also an IPersistStream) of .tif and
   .tiff hands the image to Debian's tesseract and gives the recognised words, a chunk a line; that of .txt gives the
   text; other extensions have no filter. The IStream is a read-only stream over a copy of the bytes. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef uint32_t HRESULT;
typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } GUID;
#define S_OK 0
#define E_FAIL 0x80004005u
#define E_NOINTERFACE 0x80004002u
#define E_NOTIMPL 0x80004001u
#define FILTER_E_END_OF_CHUNKS 0x80041700u
#define FILTER_E_NO_MORE_TEXT 0x80041701u
#define FILTER_E_NO_VALUES 0x80041706u
#define FILTER_S_LAST_TEXT 0x00041709u
#define CHUNK_TEXT 1
#define CHUNK_EOP 3

static const GUID IID_IUnknown = { 0x00000000, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_ISequentialStream = { 0x0c733a30, 0x2a1c, 0x11ce, { 0xad, 0xe5, 0x00, 0xaa, 0x00, 0x44, 0x77, 0x3d } };
static const GUID IID_IStream = { 0x0000000c, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IFilter = { 0x89BCB740, 0x6119, 0x101A, { 0xBC, 0xB7, 0x00, 0xDD, 0x01, 0x06, 0x55, 0xAF } };
static const GUID IID_IPersist = { 0x0000010c, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IPersistStream = { 0x00000109, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

static int Is(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }

/* ---- IStream over bytes ---- */
typedef struct Stream { void **vtbl; int refs; uint8_t *data; uint32_t size, pos; } Stream;

static HRESULT StreamQueryInterface(Stream *s, const GUID *iid, void **out)
{
    if (!Is(iid, &IID_IUnknown) && !Is(iid, &IID_ISequentialStream) && !Is(iid, &IID_IStream)) { *out = 0; return E_NOINTERFACE; }
    s->refs++;
    *out = s;
    return S_OK;
}
static uint32_t StreamAddRef(Stream *s) { return ++s->refs; }
static uint32_t StreamRelease(Stream *s)
{
    if (--s->refs) return s->refs;
    free(s->data);
    free(s);
    return 0;
}
static HRESULT StreamRead(Stream *s, void *buffer, uint32_t count, uint32_t *read)
{
    uint32_t n = s->size - s->pos < count ? s->size - s->pos : count;
    memcpy(buffer, s->data + s->pos, n);
    s->pos += n;
    if (read) *read = n;
    return S_OK;
}
static HRESULT NotImplemented(void) { return E_NOTIMPL; }

static void *streamVtbl[] = {
    StreamQueryInterface, StreamAddRef, StreamRelease, StreamRead,
    NotImplemented, NotImplemented, NotImplemented, NotImplemented, NotImplemented, /* Write, Seek, SetSize, CopyTo, Commit */
    NotImplemented, NotImplemented, NotImplemented, NotImplemented, NotImplemented, /* Revert, LockRegion, UnlockRegion, Stat, Clone */
};

void *SHCreateMemStream(const uint8_t *init, uint32_t size)
{
    Stream *s = calloc(1, sizeof(Stream));
    s->vtbl = streamVtbl;
    s->refs = 1;
    s->data = malloc(size ? size : 1);
    if (init) memcpy(s->data, init, size);
    s->size = size;
    return s;
}

/* ---- IFilter + IPersistStream ---- */
typedef struct { uint32_t idChunk, breakType, flags, locale; GUID guidPropSet; uint32_t ulKind; void *lpwstr; uint32_t idChunkSource, cwcStartSource, cwcLenSource; } STAT_CHUNK;

typedef struct Filter {
    void **filterVtbl, **persistVtbl;
    int refs, ocr;
    uint16_t *text;             /* the text as UTF-16, its lines ended by \n */
    uint32_t length, chunkStart, chunkEnd, textPos;
    uint32_t chunk;
} Filter;

#define FROM_PERSIST(p) ((Filter *)((void ***)(p) - 1))

static HRESULT FilterQueryInterface(Filter *f, const GUID *iid, void **out)
{
    if (Is(iid, &IID_IUnknown) || Is(iid, &IID_IFilter)) *out = &f->filterVtbl;
    else if (Is(iid, &IID_IPersist) || Is(iid, &IID_IPersistStream)) *out = &f->persistVtbl;
    else { *out = 0; return E_NOINTERFACE; }
    f->refs++;
    return S_OK;
}
static uint32_t FilterAddRef(Filter *f) { return ++f->refs; }
static uint32_t FilterRelease(Filter *f)
{
    if (--f->refs) return f->refs;
    free(f->text);
    free(f);
    return 0;
}

static HRESULT FilterInit(Filter *f, uint32_t flags, uint32_t cAttributes, void *attributes, uint32_t *filterFlags)
{
    if (filterFlags) *filterFlags = 0;
    f->chunk = 0;
    f->chunkEnd = 0;
    return S_OK;
}

/* the next non-empty line is the next chunk */
static HRESULT FilterGetChunk(Filter *f, STAT_CHUNK *stat)
{
    uint32_t start = f->chunkEnd;
    while (start < f->length && (f->text[start] == '\n' || f->text[start] == ' ' || f->text[start] == '\f')) start++;
    if (start >= f->length) return FILTER_E_END_OF_CHUNKS;
    uint32_t end = start;
    while (end < f->length && f->text[end] != '\n' && f->text[end] != '\f') end++;
    memset(stat, 0, sizeof *stat);
    stat->idChunk = ++f->chunk;
    stat->breakType = CHUNK_EOP;
    stat->flags = CHUNK_TEXT;
    stat->locale = 0x409;
    stat->cwcStartSource = start;
    stat->cwcLenSource = end - start;
    f->chunkStart = f->textPos = start;
    f->chunkEnd = end;
    return S_OK;
}

static HRESULT FilterGetText(Filter *f, uint32_t *count, uint16_t *buffer)
{
    uint32_t left = f->chunkEnd - f->textPos;
    if (left == 0 || *count == 0) { *count = 0; return FILTER_E_NO_MORE_TEXT; }
    uint32_t n = left < *count - 1 ? left : *count - 1;
    memcpy(buffer, f->text + f->textPos, n * 2);
    buffer[n] = 0;
    f->textPos += n;
    *count = n;
    return f->textPos == f->chunkEnd ? FILTER_S_LAST_TEXT : S_OK;
}

static HRESULT FilterGetValue(Filter *f, void **value) { return FILTER_E_NO_VALUES; }

static HRESULT PersistQueryInterface(void *p, const GUID *iid, void **out) { return FilterQueryInterface(FROM_PERSIST(p), iid, out); }
static uint32_t PersistAddRef(void *p) { return FilterAddRef(FROM_PERSIST(p)); }
static uint32_t PersistRelease(void *p) { return FilterRelease(FROM_PERSIST(p)); }
static HRESULT PersistGetClassID(void *p, GUID *clsid) { memset(clsid, 0, sizeof *clsid); return S_OK; }
static HRESULT PersistIsDirty(void *p) { return 1; /* S_FALSE */ }

/* UTF-8 to UTF-16 */
static void SetText(Filter *f, const uint8_t *s, size_t n)
{
    f->text = malloc((n + 1) * 2);
    f->length = 0;
    for (size_t i = 0; i < n;) {
        uint32_t c = s[i++];
        if (c >= 0xF0 && i + 2 < n) { c = (c & 7) << 18 | (s[i] & 0x3F) << 12 | (s[i + 1] & 0x3F) << 6 | (s[i + 2] & 0x3F); i += 3; }
        else if (c >= 0xE0 && i + 1 < n) { c = (c & 0xF) << 12 | (s[i] & 0x3F) << 6 | (s[i + 1] & 0x3F); i += 2; }
        else if (c >= 0xC0 && i < n) { c = (c & 0x1F) << 6 | (s[i] & 0x3F); i += 1; }
        if (c == '\r') continue;
        if (c >= 0x10000) { c -= 0x10000; f->text[f->length++] = 0xD800 | c >> 10; c = 0xDC00 | (c & 0x3FF); }
        f->text[f->length++] = (uint16_t)c;
    }
}

/* tesseract's words, a line of text for each of its lines; like an OCR engine it leaves out the words that it
   recognised with low confidence (below 85 of 100), the garbage of text that is sideways or upside down */
static size_t KeepConfidentWords(char *tsv, size_t length)
{
    char *line = tsv, *out = tsv, *end = tsv + length;
    long lastLine = -1;
    while (line < end) {
        char *next = memchr(line, '\n', end - line);
        if (!next) next = end;
        *next = 0;
        char *field[12];
        int n = 0;
        for (char *f = line; n < 12; n++) {
            field[n] = f;
            char *tab = strchr(f, '\t');
            if (!tab) { n++; break; }
            *tab = 0;
            f = tab + 1;
        }
        if (n == 12 && atoi(field[0]) == 5 && atof(field[10]) >= 85) {
            long id = atol(field[2]) * 1000000 + atol(field[3]) * 1000 + atol(field[4]);
            if (lastLine >= 0) *out++ = id == lastLine ? ' ' : '\n';
            lastLine = id;
            size_t w = strlen(field[11]);
            memmove(out, field[11], w);
            out += w;
        }
        line = next + 1;
    }
    return out - tsv;
}

/* tesseract reads the image from a file and writes its words as TSV to standard output */
static void Recognise(Filter *f, const uint8_t *image, size_t size)
{
    char path[] = "/tmp/ifilterXXXXXX", command[64];
    int fd = mkstemp(path);
    char *text = 0;
    size_t length = 0, capacity = 0, n;
    if (fd < 0) { SetText(f, (const uint8_t *)"", 0); return; }
    if (write(fd, image, size) != (ssize_t)size) size = 0;
    close(fd);
    snprintf(command, sizeof command, "tesseract %s stdout tsv 2>/dev/null", path);
    FILE *out = size ? popen(command, "r") : 0;
    if (out) {
        do {
            if (length + 4097 > capacity) text = realloc(text, capacity = length + 4097);
            n = fread(text + length, 1, 4096, out);
            length += n;
        } while (n > 0);
        pclose(out);
    }
    unlink(path);
    if (text) length = KeepConfidentWords(text, length);
    SetText(f, text ? (const uint8_t *)text : (const uint8_t *)"", length);
    free(text);
}

static HRESULT PersistLoad(void *p, Stream *stream)
{
    Filter *f = FROM_PERSIST(p);
    uint8_t *data = 0;
    size_t size = 0;
    uint32_t n;
    HRESULT (*read)(void *, void *, uint32_t, uint32_t *) = (HRESULT (*)(void *, void *, uint32_t, uint32_t *))stream->vtbl[3];
    do {
        data = realloc(data, size + 65536);
        n = 0;
        if (read(stream, data + size, 65536, &n) != S_OK) n = 0;
        size += n;
    } while (n > 0);
    free(f->text);
    if (f->ocr) Recognise(f, data, size);
    else SetText(f, data, size);
    free(data);
    return S_OK;
}

static void *filterVtbl[] = { FilterQueryInterface, FilterAddRef, FilterRelease, FilterInit, FilterGetChunk, FilterGetText, FilterGetValue, NotImplemented /* BindRegion */ };
static void *persistVtbl[] = { PersistQueryInterface, PersistAddRef, PersistRelease, PersistGetClassID, PersistIsDirty, PersistLoad, NotImplemented, NotImplemented /* Save, GetSizeMax */ };

static int EndsWith(const uint16_t *path, const char *ext)
{
    size_t n = 0, m = strlen(ext);
    while (path[n]) n++;
    if (n < m) return 0;
    for (size_t i = 0; i < m; i++) {
        uint16_t c = path[n - m + i];
        if ((c >= 'A' && c <= 'Z' ? c + 32 : c) != (uint16_t)ext[i]) return 0;
    }
    return 1;
}

/* the path's extension chooses the filter */
HRESULT LoadIFilter(const uint16_t *path, void *outer, void **filter)
{
    int ocr = EndsWith(path, ".tif") || EndsWith(path, ".tiff");
    if (!ocr && !EndsWith(path, ".txt")) { *filter = 0; return E_FAIL; }
    Filter *f = calloc(1, sizeof(Filter));
    f->filterVtbl = filterVtbl;
    f->persistVtbl = persistVtbl;
    f->refs = 1;
    f->ocr = ocr;
    SetText(f, (const uint8_t *)"", 0);
    *filter = f;
    return S_OK;
}

/* Stand-in for the Win32 DLLs that the parts call (kernel32, shlwapi), for Mono on Linux.
   Each assembly's .config maps the Windows DLL names to this library with <dllmap>. */
#include <stdio.h>

/* kernel32 OutputDebugStringW: the UTF-16 text goes to standard error as UTF-8. */
void OutputDebugString(const unsigned short *s)
{
    for (; s && *s; s++) {
        unsigned c = *s;
        if (c < 0x80) fputc(c, stderr);
        else if (c < 0x800) { fputc(0xC0 | c >> 6, stderr); fputc(0x80 | (c & 0x3F), stderr); }
        else { fputc(0xE0 | c >> 12, stderr); fputc(0x80 | ((c >> 6) & 0x3F), stderr); fputc(0x80 | (c & 0x3F), stderr); }
    }
    fflush(stderr);
}

/* shlwapi: HLS with hue, luminance and saturation on Windows' 0-240 scale; COLORREF is 0x00BBGGRR. */
#define HLSMAX 240
#define RGBMAX 255

static int HueToRGB(int n1, int n2, int hue)
{
    if (hue < 0) hue += HLSMAX;
    if (hue > HLSMAX) hue -= HLSMAX;
    if (hue < HLSMAX / 6) return n1 + ((n2 - n1) * hue + HLSMAX / 12) / (HLSMAX / 6);
    if (hue < HLSMAX / 2) return n2;
    if (hue < HLSMAX * 2 / 3) return n1 + ((n2 - n1) * (HLSMAX * 2 / 3 - hue) + HLSMAX / 12) / (HLSMAX / 6);
    return n1;
}

unsigned ColorHLSToRGB(unsigned short hue, unsigned short lum, unsigned short sat)
{
    int r, g, b, m1, m2;
    if (sat == 0) {
        r = g = b = lum * RGBMAX / HLSMAX;
    } else {
        if (lum <= HLSMAX / 2) m2 = (lum * (HLSMAX + sat) + HLSMAX / 2) / HLSMAX;
        else m2 = lum + sat - (lum * sat + HLSMAX / 2) / HLSMAX;
        m1 = 2 * lum - m2;
        r = (HueToRGB(m1, m2, hue + HLSMAX / 3) * RGBMAX + HLSMAX / 2) / HLSMAX;
        g = (HueToRGB(m1, m2, hue) * RGBMAX + HLSMAX / 2) / HLSMAX;
        b = (HueToRGB(m1, m2, hue - HLSMAX / 3) * RGBMAX + HLSMAX / 2) / HLSMAX;
    }
    return (unsigned)r | (unsigned)g << 8 | (unsigned)b << 16;
}

void ColorRGBToHLS(unsigned rgb, unsigned short *hue, unsigned short *lum, unsigned short *sat)
{
    int r = rgb & 0xFF, g = (rgb >> 8) & 0xFF, b = (rgb >> 16) & 0xFF;
    int max = r > g ? (r > b ? r : b) : (g > b ? g : b);
    int min = r < g ? (r < b ? r : b) : (g < b ? g : b);
    int l = ((max + min) * HLSMAX + RGBMAX) / (2 * RGBMAX), h = 0, s = 0;
    if (max != min) {
        int d = max - min, rd, gd, bd;
        if (l <= HLSMAX / 2) s = (d * HLSMAX + (max + min) / 2) / (max + min);
        else s = (d * HLSMAX + (2 * RGBMAX - max - min) / 2) / (2 * RGBMAX - max - min);
        rd = ((max - r) * (HLSMAX / 6) + d / 2) / d;
        gd = ((max - g) * (HLSMAX / 6) + d / 2) / d;
        bd = ((max - b) * (HLSMAX / 6) + d / 2) / d;
        if (r == max) h = bd - gd;
        else if (g == max) h = HLSMAX / 3 + rd - bd;
        else h = HLSMAX * 2 / 3 + gd - rd;
        if (h < 0) h += HLSMAX;
        if (h > HLSMAX) h -= HLSMAX;
    }
    *hue = h; *lum = l; *sat = s;
}

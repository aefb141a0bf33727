/*
 * gdi32stub.c - stand-in for Windows gdi32's AddFontMemResourceEx under Mono on Linux.
 *
 * Mono has no gdi32.dll; src/App.config maps gdi32.dll to libgdi32stub.so (this file, built by
 * src/QuaveFen.csproj with: gcc -shared -fPIC -o libgdi32stub.so gdi32stub.c).
 * Form1.loadfont() also hands the font bytes to PrivateFontCollection.AddMemoryFont, which is
 * what actually makes the font usable under Mono; this call only reports one font as installed
 * and returns a non-null handle, as the Windows call does on success.
 */

static int gdi32stub_handle;

void *AddFontMemResourceEx(void *pbFont, unsigned int cbFont, void *pdv, unsigned int *pcFonts)
{
    (void)pbFont;
    (void)cbFont;
    (void)pdv;
    *pcFonts = 1;
    return &gdi32stub_handle;
}

/*
 * gdi32stub.c - stand-in for Windows gdi32's AddFontMemResourceEx under Mono on Linux.
 *
 * Mono has no gdi32.dll; src/App.config maps gdi32.dll to libgdi32stub.so (this file, built by
 * src/QuaveFen.csproj with: gcc -shared -fPIC -o libgdi32stub.so gdi32stub.c).
 * Form1.loadfont() also hands the font bytes to PrivateFontCollection.AddMemoryFont, which is
 * what actually makes the font usable under Mono; this call only reports one font as installed
 * and returns a non-null handle, as the Windows call does on success.
 *
 * Loaded with LD_PRELOAD as well (start command, tests), it also mends the font measuring of a
 * PrivateFontCollection, see pango_font_map_load_font below.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stddef.h>

static int gdi32stub_handle;

void *AddFontMemResourceEx(void *pbFont, unsigned int cbFont, void *pdv, unsigned int *pcFonts)
{
    (void)pbFont;
    (void)cbFont;
    (void)pdv;
    *pcFonts = 1;
    return &gdi32stub_handle;
}

/*
 * libgdiplus 6.1 (Pango build) measures a font of a PrivateFontCollection (Font.Height, Form1's
 * AllocFont) with pango_font_map_load_font on the collection's own Pango font map, which is tied
 * to the collection's own FcConfig. Since Pango 1.47 such a map reads the config's font list once,
 * when the config is tied to it (GdipNewPrivateFontCollection), that is before AddMemoryFont or
 * AddFontFile have put a font in, and libgdiplus never tells the map that fonts were added: the
 * map finds no font and Font.Height throws "The requested FontFamily could not be found".
 * Preloaded, this wraps pango_font_map_load_font: a font map with a config of its own (only the
 * private collections' maps have one) is first told that its config has changed
 * (pango_fc_font_map_config_changed), so it reads the fonts added so far; then the font is
 * loaded by Pango as before. Maps without a config of their own are passed through unchanged.
 */
typedef void *(*load_font_fn)(void *, void *, const void *);
typedef void *(*get_config_fn)(void *);
typedef void (*config_changed_fn)(void *);

void *pango_font_map_load_font(void *fontmap, void *context, const void *desc)
{
    static load_font_fn echt_load_font = NULL;
    static get_config_fn gib_config = NULL;
    static config_changed_fn config_geaendert = NULL;

    if (echt_load_font == NULL) {
        void *pango = dlopen("libpango-1.0.so.0", RTLD_LAZY);
        void *pangoft2 = dlopen("libpangoft2-1.0.so.0", RTLD_LAZY);

        gib_config = (get_config_fn)dlsym(pangoft2, "pango_fc_font_map_get_config");
        config_geaendert = (config_changed_fn)dlsym(pangoft2, "pango_fc_font_map_config_changed");
        echt_load_font = (load_font_fn)dlsym(pango, "pango_font_map_load_font");
    }

    if (gib_config(fontmap) != NULL)
        config_geaendert(fontmap);
    return echt_load_font(fontmap, context, desc);
}

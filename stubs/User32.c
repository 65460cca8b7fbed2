/* Stand-in for Windows' User32.dll, of which the program calls GetKeyState only (GData.GetKeyState).
   Built by the build into the program's output folder under the file name User32.dll, which Mono
   loads. It answers from the X11 keyboard state: 0x80 while the key is held, else 0, and 0 when
   there is no X display. */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <pthread.h>

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display;
static int tried;

/* The keys the program reads: the arrows, the letters and Enter. */
static KeySym keysym_of(unsigned char key)
{
    switch (key) {
    case 0x0D: return XK_Return;
    case 0x25: return XK_Left;
    case 0x26: return XK_Up;
    case 0x27: return XK_Right;
    case 0x28: return XK_Down;
    }
    if (key >= 'A' && key <= 'Z')
        return XK_a + (key - 'A');
    return NoSymbol;
}

unsigned char GetKeyState(unsigned char key)
{
    char keys[32];
    unsigned char result = 0;
    KeySym sym = keysym_of(key);
    pthread_mutex_lock(&lock);
    if (!tried) {
        tried = 1;
        display = XOpenDisplay(NULL);
    }
    if (display && sym != NoSymbol) {
        KeyCode code = XKeysymToKeycode(display, sym);
        XQueryKeymap(display, keys);
        if (code && (keys[code / 8] & (1 << (code % 8))))
            result = 0x80;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

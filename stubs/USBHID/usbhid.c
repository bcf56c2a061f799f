/*
 * Stand-in for USBHID.dll, the mouse maker's native library (a device is not rebuilt here).
 * It answers as one wired mouse (VID 0x369B, PID 0x0093) and one receiver (PID 0x00A4) being
 * present, keeps what the setters are given, and the getters report it back. Only the entry
 * points src/Common/HidDrive.cs calls, with its DllImport signatures (cdecl).
 * Built by tests/SyvarenDriver.Tests.csproj as libUSBHID.so beside the test assemblies.
 */
#include <ctype.h>
#include <stdlib.h>
#include <string.h>

#define VID 0x369B
#define MOUSE_PID 0x0093
#define DONGLE_PID 0x00A4
#define MAX_LEVELS 8
#define MAX_KEYS 16
#define MAX_MACROS 16
#define CODE_LEN 512

typedef struct
{
    const void *hardware_id;
    int vendor_id;
    int product_id;
    int revision;
    const void *serial_number;
    const void *manufacturer_string;
    const void *product_string;
    int usagePage;
    int usage;
} List_Dev;

typedef void (*callback_t)(void *);

static const char dongle_id[] = "HID\\VID_369B&PID_00A4&MI_02";
static const unsigned short dongle_name[] = { 'W', 'i', 'r', 'e', 'l', 'e', 's', 's', ' ', 'D', 'o', 'n', 'g', 'l', 'e', 0 };

static callback_t hotplug_cb, msg_cb, status_cb;
static char keymaps[MAX_KEYS][CODE_LEN];
static char macros[MAX_MACROS][CODE_LEN];
static unsigned char vendor_data[256];
static int vendor_length, switching_hands, report_rate, debounce_time, lod, battery_led;
static int dpi_count, dpi_current, dpi_values[MAX_LEVELS], dpi_colors[MAX_LEVELS];

/* A readable code is a hex string of even length. */
static int is_hex(const char *s)
{
    if (!s)
    {
        return 0;
    }
    size_t n = strlen(s);
    for (size_t i = 0; i < n; i++)
    {
        if (!isxdigit((unsigned char)s[i]))
        {
            return 0;
        }
    }
    return n % 2 == 0;
}

static int hex_byte(const char *s, int index)
{
    char pair[3] = { s[index * 2], s[index * 2 + 1], 0 };
    return (int)strtol(pair, NULL, 16);
}

static int acked(unsigned char *ack)
{
    ack[0] = 1;
    return 0;
}

static void keep(char *slot, const char *code)
{
    strncpy(slot, code, CODE_LEN - 1);
}

int device_open_mus(int vid, int pid)
{
    return vid == VID && pid == MOUSE_PID ? 0 : -1;
}

int get_device_list(int vid, int pid, int usage_page, int usage, List_Dev *devlist)
{
    if (vid != VID || pid != DONGLE_PID || usage_page != 0xFF60 || usage != 2)
    {
        return 0;
    }
    memset(&devlist[0], 0, sizeof(List_Dev));
    devlist[0].hardware_id = dongle_id;
    devlist[0].vendor_id = vid;
    devlist[0].product_id = pid;
    devlist[0].revision = 0x0102;
    devlist[0].product_string = dongle_name;
    devlist[0].usagePage = usage_page;
    devlist[0].usage = usage;
    return 1;
}

int device_open_hardwareid(const void *hardware_id)
{
    return hardware_id ? 0 : -1;
}

int gettlv(void)
{
    return 0;
}

void set_hotplug_cb(int vid, callback_t callback)
{
    (void)vid;
    hotplug_cb = callback;
}

int set_msg_callback(callback_t callback)
{
    msg_cb = callback;
    return 0;
}

int set_status_callback(callback_t callback)
{
    status_cb = callback;
    return 0;
}

int setkeymap_mus2(int keyindex, const char *keycode, unsigned char *ack)
{
    if (!is_hex(keycode) || keyindex < 0 || keyindex >= MAX_KEYS)
    {
        return -1;
    }
    keep(keymaps[keyindex], keycode);
    return acked(ack);
}

int set_vendor_defined(const unsigned char *data, int length, unsigned char *ack)
{
    vendor_length = length < (int)sizeof(vendor_data) ? length : (int)sizeof(vendor_data);
    memcpy(vendor_data, data, vendor_length);
    return acked(ack);
}

int set_switching_hands_mus(int par, unsigned char *ack)
{
    switching_hands = par;
    return acked(ack);
}

int setmacro_mus(int macro_index, int offset, int length, const char *data, unsigned char *ack)
{
    (void)offset;
    (void)length;
    if (!is_hex(data) || macro_index < 0 || macro_index >= MAX_MACROS)
    {
        return -1;
    }
    keep(macros[macro_index], data);
    return acked(ack);
}

/* Level count, current level, then per level DPI (low byte first) and colour RRGGBB. */
int setdpi_mus(const char *dpi, unsigned char *ack)
{
    if (!is_hex(dpi) || strlen(dpi) < 4)
    {
        return -1;
    }
    int count = hex_byte(dpi, 0);
    if (count > MAX_LEVELS || (int)strlen(dpi) < (2 + count * 5) * 2)
    {
        return -1;
    }
    dpi_count = count;
    dpi_current = hex_byte(dpi, 1);
    for (int i = 0; i < count; i++)
    {
        int at = 2 + i * 5;
        dpi_values[i] = hex_byte(dpi, at) | hex_byte(dpi, at + 1) << 8;
        dpi_colors[i] = hex_byte(dpi, at + 2) << 16 | hex_byte(dpi, at + 3) << 8 | hex_byte(dpi, at + 4);
    }
    return acked(ack);
}

int getdpi_mus(int *arr)
{
    arr[0] = dpi_current;
    arr[1] = dpi_count;
    for (int i = 0; i < dpi_count; i++)
    {
        arr[6 + 2 * i] = dpi_values[i];
        arr[6 + 2 * i + 1] = dpi_colors[i];
    }
    arr[6 + 2 * dpi_count + 1] = 0xFF;
    return 0;
}

int set_usbreport_rate_mus(int rate, unsigned char *ack)
{
    report_rate = rate;
    return acked(ack);
}

int get_usbreport_rate_mus(int *rate)
{
    rate[0] = report_rate;
    return 0;
}

int set_debounce_time_mus(int debouncetime, unsigned char *ack)
{
    debounce_time = debouncetime;
    return acked(ack);
}

int setlod_mus(const char *text, unsigned char *ack)
{
    char *end = NULL;
    long value = text ? strtol(text, &end, 10) : 0;
    if (!text || end == text || *end != '\0')
    {
        return -1;
    }
    lod = (int)value;
    return acked(ack);
}

int set_battery_led(int led, unsigned char *ack)
{
    battery_led = led;
    return acked(ack);
}

/* Stand-in, not the real library: HIDdll.dll, the USB MIFARE 1K card reader/writer, with the
 * functions HIDdllinterface.HIDdll calls (mapped by a dllmap in BrileTro.exe.config).
 *
 * The writer is attached while the folder $ESCRITOR_MIFARE (default /tmp/escritor-mifare)
 * exists; its serial number is kept in <folder>/serie. The card on it is the file
 * <folder>/tarjeta (1024 bytes: 16 sectors of 4 blocks, block 3 of each the sector trailer
 * KeyA | access bits | KeyB); no file, no card. An empty file is a new card as it comes for this
 * system: a random UID and card number, and every sector's KeyA derived from the UID the way
 * Mifare1K.getClaveTarjetaNorrivan derives it. Reads and writes authenticate the block's sector
 * with the key given and are kept in the file, so a card programmed in one run is read in the
 * next. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define BLOQUES 64
#define ERROR_TARJETA 1
#define ERROR_CLAVE 4

static const char *carpeta(void)
{
    const char *c = getenv("ESCRITOR_MIFARE");
    return c ? c : "/tmp/escritor-mifare";
}

static void ruta(char *destino, const char *nombre)
{
    snprintf(destino, 512, "%s/%s", carpeta(), nombre);
}

static uint32_t bit(uint64_t x, unsigned n) { return (x >> n) & 1; }

/* keeloq.KeeLoq_Decrypt, as the program computes it. */
static uint32_t keeloq_descifrar(uint32_t x, uint64_t clave)
{
    const uint32_t nlf = 0x3A5C742E;
    for (uint32_t r = 0; r < 528; r++) {
        unsigned g = bit(x, 0) | bit(x, 8) << 1 | bit(x, 19) << 2 | bit(x, 25) << 3 | bit(x, 30) << 4;
        x = (x << 1) ^ bit(x, 31) ^ bit(x, 15) ^ bit(clave, (15 - r) & 63) ^ bit(nlf, g);
    }
    return x;
}

static void clave_de_fabrica(const uint8_t *uid, uint8_t *clave)
{
    uint32_t sn = (uint32_t)uid[0] << 24 | uid[1] << 16 | uid[2] << 8 | uid[3];
    uint32_t a = keeloq_descifrar(sn, 0);
    uint32_t b = keeloq_descifrar(((a >> 16) & 0xFFFF) ^ 0xFFFF, 0);
    uint64_t k = (uint64_t)a << 16 | ((b >> 16) & 0xFFFF);
    for (int i = 0; i < 6; i++)
        clave[i] = (uint8_t)(k >> (40 - 8 * i));
}

static void guardar_tarjeta(const uint8_t *m)
{
    char f[512];
    ruta(f, "tarjeta");
    FILE *fp = fopen(f, "wb");
    if (fp) {
        fwrite(m, 1, BLOQUES * 16, fp);
        fclose(fp);
    }
}

/* Loads the card on the writer; 0 when there is none. An empty file is formatted as a new card
 * and saved, so every later call sees the same card. */
static int leer_tarjeta(uint8_t *m)
{
    char f[512];
    ruta(f, "tarjeta");
    FILE *fp = fopen(f, "rb");
    if (!fp)
        return 0;
    size_t n = fread(m, 1, BLOQUES * 16, fp);
    fclose(fp);
    if (n == BLOQUES * 16)
        return 1;
    memset(m, 0, BLOQUES * 16);
    srand((unsigned)time(NULL) ^ (unsigned)(uintptr_t)m);
    for (int i = 0; i < 4; i++)
        m[i] = (uint8_t)rand();
    m[4] = m[0] ^ m[1] ^ m[2] ^ m[3];
    uint32_t numero = (uint32_t)rand() & 0x7FFFFFFF;
    memcpy(m + 16, &numero, 4);
    for (int s = 0; s < 16; s++) {
        uint8_t *t = m + (s * 4 + 3) * 16;
        clave_de_fabrica(m, t);
        memcpy(t + 6, "\xFF\x07\x80\x69", 4);
        memset(t + 10, 0xFF, 6);
    }
    guardar_tarjeta(m);
    return 1;
}

/* Authenticates every sector from bloque to bloque + n - 1 with clave (KeyA for modes 0 and 1,
 * KeyB for 2 and 3). */
static int autenticar(const uint8_t *m, int modo, int bloque, int n, const uint8_t *clave)
{
    if (bloque < 0 || n < 1 || bloque + n > BLOQUES)
        return ERROR_CLAVE;
    for (int b = bloque; b < bloque + n; b++) {
        const uint8_t *t = m + ((b / 4) * 4 + 3) * 16;
        if (memcmp(modo < 2 ? t : t + 10, clave, 6) != 0)
            return ERROR_CLAVE;
    }
    return 0;
}

int API_USBGetConnectedDeviceNum(void)
{
    struct stat st;
    return stat(carpeta(), &st) == 0 && S_ISDIR(st.st_mode) ? 1 : 0;
}

int API_USBOpenWithNum(void **hcomm, int indice, unsigned short buffers)
{
    (void)buffers;
    if (indice != 0 || !API_USBGetConnectedDeviceNum())
        return ERROR_TARJETA;
    *hcomm = (void *)1;
    return 0;
}

int API_USBCloseComm(void *hcomm)
{
    (void)hcomm;
    return 1;
}

int API_USBGetSerNum(void *hcomm, int direccion, uint8_t *buffer)
{
    char f[512];
    uint8_t serie[8] = {0};
    ruta(f, "serie");
    FILE *fp = fopen(f, "rb");
    if (fp) {
        if (fread(serie, 1, 8, fp) != 8)
            memset(serie, 0, 8);
        fclose(fp);
    }
    buffer[0] = 8;
    memcpy(buffer + 1, serie, 8);
    return 0;
}

int API_SetSerNum(void *hcomm, int direccion, const uint8_t *nuevo, uint8_t *buffer)
{
    char f[512];
    ruta(f, "serie");
    FILE *fp = fopen(f, "wb");
    if (!fp)
        return ERROR_TARJETA;
    fwrite(nuevo, 1, 8, fp);
    fclose(fp);
    buffer[0] = 0;
    return 0;
}

int API_USBMF_GET_SNR(void *hcomm, int direccion, unsigned short modo, unsigned short cmd, uint8_t *flag, uint8_t *buffer)
{
    uint8_t m[BLOQUES * 16];
    if (!leer_tarjeta(m))
        return ERROR_TARJETA;
    buffer[0] = 4;
    memcpy(buffer + 1, m, 4);
    return 0;
}

int API_USBMF_Read(void *hcomm, int direccion, unsigned short modo, unsigned short bloque, unsigned short n, const uint8_t *clave, uint8_t *buffer)
{
    uint8_t m[BLOQUES * 16];
    if (!leer_tarjeta(m))
        return ERROR_TARJETA;
    int r = autenticar(m, modo, bloque, n, clave);
    if (r)
        return r;
    for (int b = bloque; b < bloque + n; b++) {
        memcpy(buffer + (b - bloque) * 16, m + b * 16, 16);
        if (b % 4 == 3)
            memset(buffer + (b - bloque) * 16, 0, 6); /* KeyA never reads back */
    }
    return 0;
}

int API_USBMF_Write(void *hcomm, int direccion, unsigned short modo, unsigned short bloque, unsigned short n, const uint8_t *clave, const uint8_t *texto, uint8_t *buffer)
{
    uint8_t m[BLOQUES * 16];
    if (!leer_tarjeta(m))
        return ERROR_TARJETA;
    int r = autenticar(m, modo, bloque, n, clave);
    if (r || bloque == 0)
        return r ? r : ERROR_CLAVE;
    memcpy(m + bloque * 16, texto, n * 16);
    guardar_tarjeta(m);
    return 0;
}

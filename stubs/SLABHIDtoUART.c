/* Stand-in, not the real library: SLABHIDtoUART.dll, the CP2110 HID-to-UART bridge of the
 * MicroKard, with the functions SLABHIDTOUART_DLL.SLABHIDTOUART calls (mapped by a dllmap in
 * BrileTro.exe.config). It carries the bytes to the MicroKard stand-in,
 * `python3 stubs/dispositivos_serie.py microkard`, over the Unix socket $MICROKARD_SOCKET
 * (default /tmp/microkard.sock): the MicroKard is attached while that stand-in runs. */
#include <poll.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#define HID_UART_SUCCESS 0x00
#define HID_UART_DEVICE_NOT_FOUND 0x01
#define HID_UART_INVALID_DEVICE_OBJECT 0x02
#define HID_UART_READ_TIMED_OUT 0x12
#define HID_UART_WRITE_ERROR 0x13

typedef struct {
    int fd;
    unsigned int espera;
} Dispositivo;

static int conectar(void)
{
    struct sockaddr_un dir = {.sun_family = AF_UNIX};
    const char *ruta = getenv("MICROKARD_SOCKET");
    strncpy(dir.sun_path, ruta ? ruta : "/tmp/microkard.sock", sizeof dir.sun_path - 1);
    int fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd >= 0 && connect(fd, (struct sockaddr *)&dir, sizeof dir) == 0)
        return fd;
    if (fd >= 0)
        close(fd);
    return -1;
}

int HidUart_GetNumDevices(unsigned int *numero, int vid, int pid)
{
    int fd = conectar();
    *numero = fd >= 0 ? 1 : 0;
    if (fd >= 0)
        close(fd);
    return HID_UART_SUCCESS;
}

int HidUart_Open(void **dispositivo, unsigned int numero, int vid, int pid)
{
    int fd = numero == 0 ? conectar() : -1;
    if (fd < 0)
        return HID_UART_DEVICE_NOT_FOUND;
    Dispositivo *d = malloc(sizeof *d);
    d->fd = fd;
    d->espera = 1000;
    *dispositivo = d;
    return HID_UART_SUCCESS;
}

int HidUart_Close(void *dispositivo)
{
    Dispositivo *d = dispositivo;
    if (!d)
        return HID_UART_INVALID_DEVICE_OBJECT;
    close(d->fd);
    free(d);
    return HID_UART_SUCCESS;
}

int HidUart_SetUartConfig(void *dispositivo, unsigned int baudios, unsigned char bits, unsigned char paridad, unsigned char parada, unsigned char flujo)
{
    return dispositivo ? HID_UART_SUCCESS : HID_UART_INVALID_DEVICE_OBJECT;
}

int HidUart_SetTimeouts(void *dispositivo, unsigned int lectura, unsigned int escritura)
{
    Dispositivo *d = dispositivo;
    if (!d)
        return HID_UART_INVALID_DEVICE_OBJECT;
    d->espera = lectura;
    return HID_UART_SUCCESS;
}

int HidUart_FlushBuffers(void *dispositivo, int transmision, int recepcion)
{
    Dispositivo *d = dispositivo;
    char basura[256];
    if (!d)
        return HID_UART_INVALID_DEVICE_OBJECT;
    while (recv(d->fd, basura, sizeof basura, MSG_DONTWAIT) > 0)
        ;
    return HID_UART_SUCCESS;
}

int HidUart_Write(void *dispositivo, const unsigned char *datos, unsigned int n, unsigned int *escritos)
{
    Dispositivo *d = dispositivo;
    *escritos = 0;
    if (!d)
        return HID_UART_INVALID_DEVICE_OBJECT;
    ssize_t r = send(d->fd, datos, n, MSG_NOSIGNAL);
    if (r < 0)
        return HID_UART_WRITE_ERROR;
    *escritos = (unsigned int)r;
    return HID_UART_SUCCESS;
}

int HidUart_Read(void *dispositivo, unsigned char *datos, unsigned int n, unsigned int *leidos)
{
    Dispositivo *d = dispositivo;
    struct pollfd p;
    *leidos = 0;
    if (!d)
        return HID_UART_INVALID_DEVICE_OBJECT;
    while (*leidos < n) {
        p.fd = d->fd;
        p.events = POLLIN;
        if (poll(&p, 1, (int)d->espera) <= 0)
            return HID_UART_READ_TIMED_OUT;
        ssize_t r = recv(d->fd, datos + *leidos, n - *leidos, 0);
        if (r <= 0)
            return HID_UART_READ_TIMED_OUT;
        *leidos += (unsigned int)r;
    }
    return HID_UART_SUCCESS;
}

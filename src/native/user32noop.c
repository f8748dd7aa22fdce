/* No-op stand-in for user32 keybd_event under Mono (mapped by BraleTec.dll.config): there is no Windows keyboard to press. */
void keybd_event(unsigned char bVk, unsigned char bScan, unsigned int dwFlags, unsigned long dwExtraInfo) {}

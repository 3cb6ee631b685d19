/* Stand-in for the phone's native iOS plugin ("__Internal"): the three functions that
   MusicPlayerInterface imports, answering with what the host has set for the device. */

static int headphonePlugged = 0;
static int otherMusicPlaying = 0;
static float systemVolume = 0.5f;

int _IsHeadphonePlugged(void) { return headphonePlugged; }
int _IsMusicPlaying(void) { return otherMusicPlaying; }
float _GetIOSVolume(void) { return systemVolume; }

/* Not the plugin's: the host's handles on the device state. */
void HostSetHeadphonePlugged(int plugged) { headphonePlugged = plugged; }
void HostSetMusicPlaying(int playing) { otherMusicPlaying = playing; }
void HostSetVolume(float volume) { systemVolume = volume; }

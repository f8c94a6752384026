/* Stand-in of the native gyro plug-in LingUnityPlugin (libLingUnityPlugin.so), built by
   Plugins.csproj with gcc. It reports the orientation that the Plugins assembly sets from the
   host's head (Ling_SetOrientation, see LingUnityPlugin.cs) while the sensors are on. */
static float orientation[4] = { 0.0f, 0.0f, 0.0f, 1.0f };
static int sensorsOn;

int Ling_InitSensors(void) { sensorsOn = 1; return 1; }

int Ling_UninitSensors(void) { sensorsOn = 0; return 1; }

int Ling_GetGyroOrientation(float *x, float *y, float *z, float *w)
{
    if (!sensorsOn) return 0;
    *x = orientation[0]; *y = orientation[1]; *z = orientation[2]; *w = orientation[3];
    return 1;
}

void Ling_SetOrientation(float x, float y, float z, float w)
{
    orientation[0] = x; orientation[1] = y; orientation[2] = z; orientation[3] = w;
}

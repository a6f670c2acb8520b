/*
 * Packs a DVR module's status into one uint bit mask: card and modem bits first, then four groups
 * of four camera bits for installed, motion, recording and closed, in camera order 1 to 4.
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Each member is its own power of two, so values combine: 2056 is 2048 + 8, camera 1 installed
    /// and recording.
    /// </summary>
    [Flags]
    public enum DvrModuleStatus : uint
    {
        None = 0,
        IntCardInstalled = 1,
        ExtCardInstalled = 2,
        UsbModemInstalled = 4,
        AnalogCamera1Installed = 8,
        AnalogCamera2Installed = 16,
        AnalogCamera3Installed = 32,
        AnalogCamera4Installed = 64,
        MotionDetectedByAnalogCamera1 = 128,
        MotionDetectedByAnalogCamera2 = 256,
        MotionDetectedByAnalogCamera3 = 512,
        MotionDetectedByAnalogCamera4 = 1024,
        Camera1Recording = 2048,
        Camera2Recording = 4096,
        Camera3Recording = 8192,
        Camera4Recording = 16384,
        Camera1Closed = 32768,
        Camera2Closed = 65536,
        Camera3Closed = 131072,
        Camera4Closed = 262144
    }
}

// Stand-in for the native mirroring engine (the device host that receives the phones' screens),
// which is not rebuilt here. It keeps what it is told; no phone ever connects through it, and
// StopMirror reports the sink offline through the callback as the engine does.
using System;
using System.Collections.Generic;
using System.Threading;

namespace RenvoTro.Common
{
    public class DeviceManagerAPI
    {
        public delegate void ScreenCallback(IntPtr sink, uint message, int wparam, ulong lparam);

        public class Logo
        {
            public Logo(string text, int isShow, byte a, byte r, byte g, byte b)
            {
                Text = text; IsShow = isShow; A = a; R = r; G = g; B = b;
            }
            public string Text; public int IsShow; public byte A, R, G, B;
        }

        public string LogPath { get; private set; }
        public string Name { get; private set; }
        public string DetectName { get; private set; }
        private ScreenCallback callback;
        /// <summary>What each sink was last told, by the name of the call.</summary>
        public Dictionary<IntPtr, Dictionary<string, object[]>> Sinks { get; } = new Dictionary<IntPtr, Dictionary<string, object[]>>();

        private void Keep(IntPtr sink, string call, params object[] values)
        {
            if (!Sinks.ContainsKey(sink)) Sinks[sink] = new Dictionary<string, object[]>();
            Sinks[sink][call] = values;
        }

        public void SetDisplayLog(string path) { LogPath = path; }

        public void Init(string name, ScreenCallback screenCallback) { Name = name; callback = screenCallback; }

        public void SetDetectName(string name) { DetectName = name; }

        public void StartMirror(IntPtr sink, IntPtr hwnd) { Keep(sink, "StartMirror", hwnd); }

        public void StopMirror(IntPtr sink)
        {
            Sinks.Remove(sink);
            // The engine reports on its own thread, after the call has returned.
            ThreadPool.QueueUserWorkItem(state => callback?.Invoke(sink, 1, 0, 0));
        }

        public void MirrorQuality(IntPtr sink, int cmd, int value) { Keep(sink, "MirrorQuality" + cmd, value); }

        public void PlayAudioMirror(IntPtr sink, int pause, int volume) { Keep(sink, "PlayAudioMirror", pause, volume); }

        public void EffectMirror(IntPtr sink, bool enable, int brightness, int contrast, int saturation)
        {
            Keep(sink, "EffectMirror", enable, brightness, contrast, saturation);
        }

        public void MirrorPar(IntPtr sink, int decodingMode, int a, int b, int c, Logo logo)
        {
            Keep(sink, "MirrorPar", decodingMode, a, b, c, logo);
        }
    }
}

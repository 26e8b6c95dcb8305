// Stand-in for the native mirroring engine (the device host that receives the phones' screens),
// which is not rebuilt here. No phone ever connects through it; its settings calls do nothing, and
// StopMirror reports the sink offline through the callback as the engine does.
using System;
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

        private ScreenCallback callback;

        public void SetDisplayLog(string path) { }

        public void Init(string name, ScreenCallback screenCallback) { callback = screenCallback; }

        public void SetDetectName(string name) { }

        public void StartMirror(IntPtr sink, IntPtr hwnd) { }

        public void StopMirror(IntPtr sink)
        {
            // The engine reports on its own thread, after the call has returned.
            ThreadPool.QueueUserWorkItem(state => callback?.Invoke(sink, 1, 0, 0));
        }

        public void MirrorQuality(IntPtr sink, int cmd, int value) { }

        public void PlayAudioMirror(IntPtr sink, int pause, int volume) { }

        public void EffectMirror(IntPtr sink, bool enable, int brightness, int contrast, int saturation) { }

        public void MirrorPar(IntPtr sink, int decodingMode, int a, int b, int c, Logo logo) { }
    }
}

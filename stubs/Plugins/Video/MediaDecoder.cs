// Stand-in of the device's video decoder, shared by the media-player stand-ins of both parts. It
// decodes no picture: it reads the MP4 header (mvhd duration, tkhd width and height) of the file
// or URL it is given, and while playing advances the position with the engine's Time. A missing or
// unreadable file ends in the Error state.
using System;
using System.IO;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;

namespace StandIn.Video
{
    public class MediaDecoder
    {
        public enum State { Idle, Loading, Ready, Playing, Paused, Stopped, End, Error }

        volatile State state = State.Idle;
        double positionMs;
        float lastTime;
        int loadId;

        public string Path { get; private set; }
        public long DurationMs { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public string ErrorText { get; private set; }

        public State Current { get { Sync(); return state; } }

        public long PositionMs { get { Sync(); return (long)positionMs; } }

        /// <summary>Fetches the header off the main thread; the state turns Ready or Error.</summary>
        public void Load(string path)
        {
            int id = ++loadId;
            Path = path;
            state = State.Loading;
            positionMs = 0;
            DurationMs = 0; Width = Height = 0; ErrorText = null;
            Host.BeginWork();
            Task.Run(async () =>
            {
                try
                {
                    byte[] data = await Read(path);
                    if (!TryReadHeader(data, out long duration, out int w, out int h)) throw new InvalidDataException("not an MP4 file: " + path);
                    if (id != loadId) return;
                    DurationMs = duration; Width = w; Height = h;
                    state = State.Ready;
                }
                catch (Exception e)
                {
                    if (id != loadId) return;
                    ErrorText = e.Message;
                    state = State.Error;
                }
                finally { Host.EndWork(); }
            });
        }

        static async Task<byte[]> Read(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new FileNotFoundException("no media path");
            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                using (var response = await Host.Http.GetAsync(path))
                {
                    if (!response.IsSuccessStatusCode) throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase + ": " + path);
                    return await response.Content.ReadAsByteArrayAsync();
                }
            }
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(path.Substring(7));
            return File.ReadAllBytes(path);
        }

        public void Play()
        {
            Sync();
            if (state == State.Ready || state == State.Paused || state == State.Stopped || state == State.End)
            {
                if (state == State.End) positionMs = 0;
                state = State.Playing;
                lastTime = Time.time;
            }
        }

        public void Pause() { Sync(); if (state == State.Playing) state = State.Paused; }

        public void Stop() { Sync(); if (state != State.Idle && state != State.Loading && state != State.Error) { state = State.Stopped; positionMs = 0; } }

        public void SeekTo(long ms)
        {
            Sync();
            positionMs = Math.Max(0, Math.Min(ms, DurationMs));
            if (state == State.End && positionMs < DurationMs) state = State.Paused;
        }

        public void Unload() { loadId++; state = State.Idle; positionMs = 0; Path = null; }

        void Sync()
        {
            if (state != State.Playing) return;
            float now = Time.time;
            positionMs += (now - lastTime) * 1000.0;
            lastTime = now;
            if (positionMs >= DurationMs) { positionMs = DurationMs; state = State.End; }
        }

        /// <summary>Duration in ms from the movie header, size from the first visual track header.</summary>
        public static bool TryReadHeader(byte[] d, out long durationMs, out int width, out int height)
        {
            durationMs = 0; width = height = 0;
            bool found = false;
            Walk(d, 0, d.Length, ref found, ref durationMs, ref width, ref height);
            return found;
        }

        static void Walk(byte[] d, int start, int end, ref bool found, ref long durationMs, ref int width, ref int height)
        {
            int i = start;
            while (i + 8 <= end)
            {
                long size = U32(d, i);
                string type = System.Text.Encoding.ASCII.GetString(d, i + 4, 4);
                int header = 8;
                if (size == 1 && i + 16 <= end) { size = (long)U32(d, i + 8) << 32 | U32(d, i + 12); header = 16; }
                else if (size == 0) size = end - i;
                if (size < header || i + size > end) return;
                int body = i + header;
                if (type == "moov" || type == "trak") Walk(d, body, (int)(i + size), ref found, ref durationMs, ref width, ref height);
                else if (type == "mvhd")
                {
                    bool v1 = d[body] == 1;
                    long scale = U32(d, body + (v1 ? 20 : 12));
                    long duration = v1 ? (long)U32(d, body + 24) << 32 | U32(d, body + 28) : U32(d, body + 16);
                    if (scale > 0) { durationMs = duration * 1000 / scale; found = true; }
                }
                else if (type == "tkhd" && width == 0)
                {
                    int at = body + (d[body] == 1 ? 88 : 76);
                    if (at + 8 <= i + size) { width = (int)(U32(d, at) >> 16); height = (int)(U32(d, at + 4) >> 16); }
                }
                i += (int)size;
            }
        }

        static long U32(byte[] d, int i) => (long)d[i] << 24 | (long)d[i + 1] << 16 | (long)d[i + 2] << 8 | d[i + 3];
    }
}

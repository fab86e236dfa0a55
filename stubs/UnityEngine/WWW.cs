// Stand-in for Unity's WWW (no engine here): downloads http(s) or reads file:// and plain paths on a background task; a yield instruction until done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine;

public class WWW : CustomYieldInstruction, IDisposable
{
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    static readonly List<WWW> live = new List<WWW>();

    readonly Task<(byte[] data, string error)> task;
    byte[] data;
    string err;
    bool finished;
    Texture2D tex;
    bool texMade;

    public string url { get; }

    public WWW(string url)
    {
        this.url = url;
        task = Task.Run(() => Fetch(url));
        live.Add(this);
    }

    static async Task<(byte[], string)> Fetch(string url)
    {
        try
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                using (var resp = await http.GetAsync(url).ConfigureAwait(false))
                {
                    var bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode)
                    {
                        return (bytes, (int)resp.StatusCode + " " + resp.ReasonPhrase);
                    }
                    return (bytes, null);
                }
            }
            string path = url;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = new Uri(url).LocalPath;
            }
            return (await File.ReadAllBytesAsync(path).ConfigureAwait(false), null);
        }
        catch (Exception e)
        {
            var inner = e.InnerException ?? e;
            return (new byte[0], inner.Message);
        }
    }

    // Completion is taken from the task only when asked, so frames stay deterministic in what they see.
    void Take(bool block)
    {
        if (finished)
        {
            return;
        }
        if (!block && !task.IsCompleted)
        {
            return;
        }
        var r = task.GetAwaiter().GetResult();
        data = r.data ?? new byte[0];
        err = r.error;
        finished = true;
    }

    // Null when the download succeeded, else what went wrong.
    public string error
    {
        get
        {
            Take(true);
            return err;
        }
    }

    public bool isDone
    {
        get
        {
            Take(false);
            return finished;
        }
    }

    public override bool keepWaiting
    {
        get { return !isDone; }
    }

    // A Texture2D sized from the PNG or JPEG header; null when the download failed or the data is not such an image.
    public Texture2D texture
    {
        get
        {
            Take(true);
            if (!texMade)
            {
                texMade = true;
                if (err == null && ImageSize(data, out int w, out int h))
                {
                    tex = new Texture2D(w, h);
                }
            }
            return tex;
        }
    }

    static bool ImageSize(byte[] b, out int w, out int h)
    {
        w = h = 0;
        if (b == null)
        {
            return false;
        }
        // PNG: signature, then the IHDR chunk with width and height (big-endian).
        if (b.Length >= 24 && b[0] == 0x89 && b[1] == 0x50 && b[2] == 0x4E && b[3] == 0x47 && b[4] == 0x0D && b[5] == 0x0A && b[6] == 0x1A && b[7] == 0x0A
            && b[12] == (byte)'I' && b[13] == (byte)'H' && b[14] == (byte)'D' && b[15] == (byte)'R')
        {
            w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
            h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            return w > 0 && h > 0;
        }
        // JPEG: walk the segments to a start-of-frame marker.
        if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
        {
            int i = 2;
            while (i + 3 < b.Length)
            {
                if (b[i] != 0xFF)
                {
                    return false;
                }
                int marker = b[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    i += 2;
                    continue;
                }
                if (marker == 0xD9 || marker == 0xDA)
                {
                    return false;
                }
                int len = (b[i + 2] << 8) | b[i + 3];
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof)
                {
                    if (i + 8 >= b.Length)
                    {
                        return false;
                    }
                    h = (b[i + 5] << 8) | b[i + 6];
                    w = (b[i + 7] << 8) | b[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
        }
        return false;
    }

    public void Dispose()
    {
        live.Remove(this);
    }

    // Drops finished requests from the list of live ones.
    internal static void PollAll()
    {
        live.RemoveAll(w => w.isDone);
    }

    internal static void ClearAll()
    {
        live.Clear();
    }

    // Stand-in only: blocks until every started request has finished (lets a test or the player make downloads deterministic).
    public static void WaitAll()
    {
        foreach (var w in live.ToArray())
        {
            w.Take(true);
        }
        live.Clear();
    }
}

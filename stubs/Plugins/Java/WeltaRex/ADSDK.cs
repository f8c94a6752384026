// Stand-in of the ad SDK's Java side (package com.weltarex.vrad), reached by part 001 through
// AndroidJavaObject. It answers fetches from its ad definitions (ads.json beside it): a video
// position gives its video ads, an end-game position its tiles, up to the count asked for; an
// unknown position gives NOAD, no network NOINTERNET, a fetch before init or without a position
// ERRORPARAMETERS. Results go to the listener proxy on a worker thread, as Java callbacks do.
// Trackers send their hits (with the parameters set on them) to the tracker URLs of the definitions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;

namespace com.weltarex.vrad
{
    public class ADSDK
    {
        // ADFetcherErrorType values of the C# side.
        const int OK = 0, ERRORPARAMETERS = 1, NOINTERNET = 2, NOAD = 4;

        static JsonElement data;
        string appId;

        static JsonElement Data
        {
            get
            {
                if (data.ValueKind == JsonValueKind.Undefined)
                    data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Java", "WeltaRex", "ads.json"))).RootElement;
                return data;
            }
        }

        public void init(string appId) { this.appId = appId; }
        public void deinit() { appId = null; }

        public void fetchVideo(string positionId, int count, AndroidJavaProxy listener) { Fetch(positionId, "video", count, listener); }
        public void fetchEndGame(string positionId, int count, AndroidJavaProxy listener) { Fetch(positionId, "endgame", count, listener); }

        void Fetch(string positionId, string type, int count, AndroidJavaProxy listener)
        {
            bool known = appId != null && Data.GetProperty("apps").TryGetProperty(appId, out _);
            bool online = Application.internetReachability != NetworkReachability.NotReachable;
            Host.BeginWork();
            Task.Run(() =>
            {
                try
                {
                    ADFetcherResponse response;
                    if (!known || string.IsNullOrEmpty(positionId)) response = new ADFetcherResponse(ERRORPARAMETERS);
                    else if (!online) response = new ADFetcherResponse(NOINTERNET);
                    else if (!Data.GetProperty("positions").TryGetProperty(positionId, out JsonElement position) || position.GetProperty("type").GetString() != type)
                        response = new ADFetcherResponse(NOAD);
                    else
                        response = new ADFetcherResponse(OK, position.GetProperty("ads").EnumerateArray().Take(count)
                            .Select(id => new AD(Data.GetProperty("ads").GetProperty(id.GetString()))).ToArray());
                    listener.Invoke("onFetchCompleted", new object[] { response });
                }
                finally { Host.EndWork(); }
            });
        }

        JsonElement Config(string name) =>
            appId != null && Data.GetProperty("apps").TryGetProperty(appId, out JsonElement app) && app.TryGetProperty(name, out JsonElement v) ? v : Data.GetProperty("defaults").GetProperty(name);

        public float getVideo360ControlAngle() => Config("video360ControlAngle").GetSingle();
        public int getVideo360ControlMillisecond() => Config("video360ControlMillisecond").GetInt32();
        public int getLoadingMillisecond() => Config("loadingMillisecond").GetInt32();
    }

    public class ADFetcherResponse
    {
        readonly int error;
        readonly AD[] ads;
        public ADFetcherResponse(int error, AD[] ads = null) { this.error = error; this.ads = ads ?? new AD[0]; }
        public int getError() => error;
        public int getADCount() => ads.Length;
        public AD getAD(int index) => ads[index];
    }

    public class AD
    {
        readonly JsonElement ad;
        readonly VideoADTracker tracker;
        public AD(JsonElement ad)
        {
            this.ad = ad;
            tracker = ad.TryGetProperty("trackers", out JsonElement t) ? new VideoADTracker(t) : null;
        }
        public string getTitle() => ad.GetProperty("title").GetString();
        public float getRating() => ad.GetProperty("rating").GetSingle();
        public int getSkipOffset() => ad.TryGetProperty("skipOffset", out JsonElement s) ? s.GetInt32() : -1;
        public ADMedia getImage() => new ADMedia(ad.GetProperty("image").GetString());
        public ADMedia getVideo() => ad.TryGetProperty("video", out JsonElement v) ? new ADMedia(v.GetString()) : null;
        public VideoADTracker getVideoADTracker() => tracker;
        public void fireVideoStartedTracking() { tracker?.getStartedTracker()?.fire(); }
        public void fireVideoCompletedTracking() { tracker?.getCompletedTracker()?.fire(); }
    }

    public class ADMedia
    {
        readonly string url;
        public ADMedia(string url) { this.url = url; }
        public string getURL() => url;
    }

    public class VideoADTracker
    {
        readonly ADTracker started, completed;
        readonly ADTracker[] percentage, action;
        public VideoADTracker(JsonElement t)
        {
            started = t.TryGetProperty("started", out JsonElement s) ? new ADTracker(s.GetString()) : null;
            completed = t.TryGetProperty("completed", out JsonElement c) ? new ADTracker(c.GetString()) : null;
            percentage = List(t, "percentage", e => new ADTracker(e.GetProperty("url").GetString()) { percentage = e.GetProperty("percentage").GetInt32() });
            action = List(t, "action", e => new ADTracker(e.GetProperty("url").GetString()) { action = e.GetProperty("action").GetString() });
        }
        static ADTracker[] List(JsonElement t, string name, Func<JsonElement, ADTracker> make) =>
            t.TryGetProperty(name, out JsonElement a) ? a.EnumerateArray().Select(make).ToArray() : new ADTracker[0];
        public ADTracker getStartedTracker() => started;
        public ADTracker getCompletedTracker() => completed;
        public int getPercentageTrackerCount() => percentage.Length;
        public ADTracker getPercentageTracker(int i) => percentage[i];
        public int getActionTrackerCount() => action.Length;
        public ADTracker getActionTracker(int i) => action[i];
    }

    public class ADTracker
    {
        // ADTrackerParameterType values of the C# side, in order.
        static readonly string[] parameterNames = { "watch_time", "event_name", "object_name" };
        readonly string url;
        readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
        internal int percentage;
        internal string action;
        public ADTracker(string url) { this.url = url; }
        public int getPercentage() => percentage;
        public string getAction() => action;
        public void setParameter(int type, string value) { parameters[parameterNames[type]] = value; }

        /// <summary>Sends the hit: a GET of the tracker URL with its parameters added.</summary>
        public void fire()
        {
            string query = string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
            string hit = query.Length == 0 ? url : url + (url.Contains("?") ? "&" : "?") + query;
            Host.BeginWork();
            Task.Run(async () =>
            {
                try { (await Host.Http.GetAsync(hit)).Dispose(); }
                catch (Exception e) { Console.WriteLine("tracker hit failed: " + hit + " " + e.Message); }
                finally { Host.EndWork(); }
            });
        }
    }
}

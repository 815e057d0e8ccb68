// Stand-in for Android.Webkit: a WebView that really fetches pages over HTTP (one cookie jar for
// the phone, redirects offered to the WebViewClient), keeping each page's title and text.
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.Views;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public string UserAgentString { get; set; }
        public void SetEnableSmoothTransition(bool enable) { }
        public void SetSupportMultipleWindows(bool support) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Android.OS.Message resultMsg) { return false; }
    }

    public class WebView : View
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });
        WebViewClient client = new WebViewClient();
        WebChromeClient chrome = new WebChromeClient();

        public WebView(Context context) : base(context)
        {
            Settings = new WebSettings();
        }

        public WebSettings Settings { get; private set; }
        public string Url { get; private set; }
        public string Title { get; private set; }
        public string PageText { get; private set; }

        public void SetWebViewClient(WebViewClient value) { client = value; }
        public void SetWebChromeClient(WebChromeClient value) { chrome = value; }
        public void Destroy() { }

        public HitTestResult GetHitTestResult()
        {
            // Always the page URL here; Android reports the element under the last touch, such as
            // a link's address.
            return new HitTestResult { Extra = Url };
        }

        public void LoadData(string data, string mimeType, string encoding)
        {
            // mimeType and encoding are ignored, Url becomes null and no client callbacks fire,
            // whereas Android raises onPageStarted and onPageFinished for loaded data.
            Show(null, data);
        }

        public void LoadUrl(string url)
        {
            Task.Run(() => Navigate(url));
        }

        void Navigate(string url)
        {
            try
            {
                Phone.Run(() => client.OnPageStarted(this, url, null));
                while (true)
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, url);
                    if (!string.IsNullOrEmpty(Settings.UserAgentString)) request.Headers.TryAddWithoutValidation("User-Agent", Settings.UserAgentString);
                    var response = http.SendAsync(request).Result;
                    var body = response.Content.ReadAsStringAsync().Result;
                    int status = (int)response.StatusCode;
                    if (status < 300 || status >= 400 || response.Headers.Location == null)
                    {
                        Phone.Run(() =>
                        {
                            Show(url, body);
                            // Progress is reported only once, at 100, and no script is run;
                            // Android reports progress along the way and runs JavaScript when it
                            // is enabled.
                            chrome.OnProgressChanged(this, 100);
                            client.OnPageFinished(this, url);
                        });
                        return;
                    }
                    var target = new Uri(new Uri(url), response.Headers.Location).ToString();
                    if (response.Headers.Location.IsAbsoluteUri && !response.Headers.Location.Scheme.StartsWith("http")) target = response.Headers.Location.OriginalString;
                    bool handled = false;
                    Phone.Run(() => handled = client.ShouldOverrideUrlLoading(this, target));
                    if (handled || !target.StartsWith("http")) return;
                    url = target;
                }
            }
            catch (Exception e)
            {
                Phone.Log("page failed: " + url + " | " + e.Message);
            }
        }

        void Show(string url, string html)
        {
            Url = url;
            var title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : null;
            var body = Regex.Replace(html, "<title>.*?</title>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            PageText = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(body, "<[^>]+>", " "), @"\s+", " ").Trim());
            Phone.Log("page: " + Title + " | " + PageText);
        }

        public override System.Collections.Generic.IEnumerable<string> Texts()
        {
            return PageText == null ? new string[0] : new[] { PageText };
        }

        public class HitTestResult : Java.Lang.Object
        {
            public string Extra { get; set; }
        }
    }
}

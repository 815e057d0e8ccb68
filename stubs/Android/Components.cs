// Stand-in for the Xamarin components the app uses: AndroidHUD (its messages go to the phone's
// log), FlatUI (themed widgets that behave as the plain ones) and AuditApp (whose Run does
// nothing visible). Their Resource classes hold the ids the app's Resource.Designer assigns.
using System;
using Android.Content;
using Android.Host;

namespace AndroidHUD
{
    public enum MaskType
    {
        None = 1,
        Clear = 2,
        Black = 3
    }

    public class AndHUD
    {
        static readonly AndHUD shared = new AndHUD();

        public static AndHUD Shared { get { return shared; } }

        public void ShowError(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action onTouch = null, Action onEsc = null)
        {
            Phone.Log("error: " + status);
        }

        /// <summary>
        /// Only writes the status to the phone's log; maskType, timeout, onTouch and onEsc are
        /// ignored, where AndroidHUD draws an overlay and uses the timeout to hide it by itself.
        /// </summary>
        public void ShowSuccess(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action onTouch = null, Action onEsc = null)
        {
            Phone.Log("success: " + status);
        }

        /// <summary>
        /// Does nothing here, since nothing is ever shown, where AndroidHUD hides the overlay it is
        /// showing.
        /// </summary>
        public void Dismiss(Context context = null)
        {
        }
    }

    public class Resource
    {
        public class Attribute
        {
            public static int ahBarColor, ahBarLength, ahBarWidth, ahCircleColor, ahDelayMillis, ahRadius, ahRimColor, ahRimWidth, ahSpinSpeed, ahText, ahTextColor, ahTextSize;
        }

        public class Drawable
        {
            public static int ic_errorstatus, ic_successstatus, roundedbg, roundedbgdark;
        }

        public class Id
        {
            public static int loadingImage, loadingProgressBar, loadingProgressWheel, textViewStatus;
        }

        public class Layout
        {
            public static int loading, loadingimage, loadingprogress;
        }

        public class String
        {
            public static int library_name;
        }

        public class Styleable
        {
            public static int[] ProgressWheel;
            public static int ProgressWheel_ahBarColor, ProgressWheel_ahBarLength, ProgressWheel_ahBarWidth, ProgressWheel_ahCircleColor, ProgressWheel_ahDelayMillis, ProgressWheel_ahRadius, ProgressWheel_ahRimColor, ProgressWheel_ahRimWidth, ProgressWheel_ahSpinSpeed, ProgressWheel_ahText, ProgressWheel_ahTextColor, ProgressWheel_ahTextSize;
        }
    }
}

namespace FlatUI
{
    public class FlatTheme
    {
        public Android.Graphics.Color DarkAccentColor { get; set; }
        public Android.Graphics.Color BackgroundColor { get; set; }
        public Android.Graphics.Color LightAccentColor { get; set; }
        public Android.Graphics.Color VeryLightAccentColor { get; set; }

        /// <summary>
        /// Gives a theme whose four colors are left at their default value, where FlatUI's Deep
        /// theme fills them with its own palette.
        /// </summary>
        public static FlatTheme Deep()
        {
            return new FlatTheme();
        }
    }

    public static class FlatUI
    {
        public static void SetActivityTheme(Android.App.Activity activity, FlatTheme theme)
        {
        }
    }

    public class FlatButton : Android.Widget.Button
    {
        public FlatButton(Context context) : base(context)
        {
        }

        public FlatTheme Theme { get; set; }
    }

    public class FlatEditText : Android.Widget.EditText
    {
        public FlatEditText(Context context) : base(context)
        {
        }

        public FlatTheme Theme { get; set; }
    }

    public class FlatCheckBox : Android.Widget.CheckBox
    {
        public FlatCheckBox(Context context) : base(context)
        {
        }

        public FlatTheme Theme { get; set; }
    }

    public class Resource
    {
        public class Attribute
        {
            public static int backgroundColor, cornerRadius, customBackgroundColor, fieldStyle, fontFamily, fontWeight, isFullFlat, size, textAppearance, textColor, textPadding, theme;
        }

        public class Id
        {
            public static int Comfortaa, DroidSans, OpenSans, Roboto, bold, box, dark, darker, extrabold, extralight, flat, light, main, none, regular, transparent;
        }

        public class String
        {
            public static int library_name;
        }

        public class Styleable
        {
            public static int[] FlatUI;
            public static int FlatUI_backgroundColor, FlatUI_cornerRadius, FlatUI_customBackgroundColor, FlatUI_fieldStyle, FlatUI_fontFamily, FlatUI_fontWeight, FlatUI_isFullFlat, FlatUI_size, FlatUI_textAppearance, FlatUI_textColor, FlatUI_textPadding, FlatUI_theme;
        }
    }
}

namespace AuditApp.Android
{
    /// <summary>
    /// The store audit; what it does on a phone is not known, so here it does nothing.
    /// </summary>
    public class AndroidPlaystoreAudit
    {
        static readonly AndroidPlaystoreAudit instance = new AndroidPlaystoreAudit();

        public static AndroidPlaystoreAudit Instance { get { return instance; } }

        public void Run(global::Android.App.Activity activity)
        {
        }
    }

    public class Resource
    {
        public class Id
        {
            public static int intercept_suggestion_comment, intercept_suggestion_done, intercept_suggestion_header, intercept_suggestion_id;
        }

        public class Layout
        {
            public static int intercept_suggestion_layout;
        }

        public class String
        {
            public static int library_name;
        }

        public class Style
        {
            public static int intercept_suggestion_background, intercept_suggestion_commentstyle, intercept_suggestion_donebuttonstyle, intercept_suggestion_headerstyle, intercept_suggestion_idstyle;
        }
    }
}

namespace Android.Telephony
{
    /// <summary>
    /// An SMS. The stand-in's PDU is the message text in UTF-8.
    /// </summary>
    public class SmsMessage : Java.Lang.Object
    {
        public string MessageBody { get; private set; }

        public static SmsMessage CreateFromPdu(byte[] pdu)
        {
            return new SmsMessage { MessageBody = System.Text.Encoding.UTF8.GetString(pdu) };
        }

        public static byte[] ToPdu(string body)
        {
            return System.Text.Encoding.UTF8.GetBytes(body);
        }
    }
}

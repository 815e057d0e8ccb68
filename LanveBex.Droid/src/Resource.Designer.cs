#pragma warning disable 1591

namespace LanveBex.Droid {
	
	
	/// <summary>
	///  Aapt-compiled resources
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::AndroidHUD.Resource.Attribute.ahBarColor = global::LanveBex.Droid.Resource.Attribute.ahBarColor;
			global::AndroidHUD.Resource.Attribute.ahBarLength = global::LanveBex.Droid.Resource.Attribute.ahBarLength;
			global::AndroidHUD.Resource.Attribute.ahBarWidth = global::LanveBex.Droid.Resource.Attribute.ahBarWidth;
			global::AndroidHUD.Resource.Attribute.ahCircleColor = global::LanveBex.Droid.Resource.Attribute.ahCircleColor;
			global::AndroidHUD.Resource.Attribute.ahDelayMillis = global::LanveBex.Droid.Resource.Attribute.ahDelayMillis;
			global::AndroidHUD.Resource.Attribute.ahRadius = global::LanveBex.Droid.Resource.Attribute.ahRadius;
			global::AndroidHUD.Resource.Attribute.ahRimColor = global::LanveBex.Droid.Resource.Attribute.ahRimColor;
			global::AndroidHUD.Resource.Attribute.ahRimWidth = global::LanveBex.Droid.Resource.Attribute.ahRimWidth;
			global::AndroidHUD.Resource.Attribute.ahSpinSpeed = global::LanveBex.Droid.Resource.Attribute.ahSpinSpeed;
			global::AndroidHUD.Resource.Attribute.ahText = global::LanveBex.Droid.Resource.Attribute.ahText;
			global::AndroidHUD.Resource.Attribute.ahTextColor = global::LanveBex.Droid.Resource.Attribute.ahTextColor;
			global::AndroidHUD.Resource.Attribute.ahTextSize = global::LanveBex.Droid.Resource.Attribute.ahTextSize;
			global::AndroidHUD.Resource.Drawable.ic_errorstatus = global::LanveBex.Droid.Resource.Drawable.ic_errorstatus;
			global::AndroidHUD.Resource.Drawable.ic_successstatus = global::LanveBex.Droid.Resource.Drawable.ic_successstatus;
			global::AndroidHUD.Resource.Drawable.roundedbg = global::LanveBex.Droid.Resource.Drawable.roundedbg;
			global::AndroidHUD.Resource.Drawable.roundedbgdark = global::LanveBex.Droid.Resource.Drawable.roundedbgdark;
			global::AndroidHUD.Resource.Id.loadingImage = global::LanveBex.Droid.Resource.Id.loadingImage;
			global::AndroidHUD.Resource.Id.loadingProgressBar = global::LanveBex.Droid.Resource.Id.loadingProgressBar;
			global::AndroidHUD.Resource.Id.loadingProgressWheel = global::LanveBex.Droid.Resource.Id.loadingProgressWheel;
			global::AndroidHUD.Resource.Id.textViewStatus = global::LanveBex.Droid.Resource.Id.textViewStatus;
			global::AndroidHUD.Resource.Layout.loading = global::LanveBex.Droid.Resource.Layout.loading;
			global::AndroidHUD.Resource.Layout.loadingimage = global::LanveBex.Droid.Resource.Layout.loadingimage;
			global::AndroidHUD.Resource.Layout.loadingprogress = global::LanveBex.Droid.Resource.Layout.loadingprogress;
			global::AndroidHUD.Resource.String.library_name = global::LanveBex.Droid.Resource.String.library_name;
			global::AndroidHUD.Resource.Styleable.ProgressWheel = global::LanveBex.Droid.Resource.Styleable.ProgressWheel;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarColor = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahBarColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarLength = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahBarLength;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarWidth = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahBarWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahCircleColor = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahCircleColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahDelayMillis = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahDelayMillis;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRadius = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahRadius;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimColor = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahRimColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimWidth = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahRimWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahSpinSpeed = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahSpinSpeed;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahText = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahText;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextColor = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahTextColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextSize = global::LanveBex.Droid.Resource.Styleable.ProgressWheel_ahTextSize;
			global::AuditApp.Android.Resource.Id.intercept_suggestion_comment = global::LanveBex.Droid.Resource.Id.intercept_suggestion_comment;
			global::AuditApp.Android.Resource.Id.intercept_suggestion_done = global::LanveBex.Droid.Resource.Id.intercept_suggestion_done;
			global::AuditApp.Android.Resource.Id.intercept_suggestion_header = global::LanveBex.Droid.Resource.Id.intercept_suggestion_header;
			global::AuditApp.Android.Resource.Id.intercept_suggestion_id = global::LanveBex.Droid.Resource.Id.intercept_suggestion_id;
			global::AuditApp.Android.Resource.Layout.intercept_suggestion_layout = global::LanveBex.Droid.Resource.Layout.intercept_suggestion_layout;
			global::AuditApp.Android.Resource.String.library_name = global::LanveBex.Droid.Resource.String.library_name;
			global::AuditApp.Android.Resource.Style.intercept_suggestion_background = global::LanveBex.Droid.Resource.Style.intercept_suggestion_background;
			global::AuditApp.Android.Resource.Style.intercept_suggestion_commentstyle = global::LanveBex.Droid.Resource.Style.intercept_suggestion_commentstyle;
			global::AuditApp.Android.Resource.Style.intercept_suggestion_donebuttonstyle = global::LanveBex.Droid.Resource.Style.intercept_suggestion_donebuttonstyle;
			global::AuditApp.Android.Resource.Style.intercept_suggestion_headerstyle = global::LanveBex.Droid.Resource.Style.intercept_suggestion_headerstyle;
			global::AuditApp.Android.Resource.Style.intercept_suggestion_idstyle = global::LanveBex.Droid.Resource.Style.intercept_suggestion_idstyle;
			global::FlatUI.Resource.Attribute.backgroundColor = global::LanveBex.Droid.Resource.Attribute.backgroundColor;
			global::FlatUI.Resource.Attribute.cornerRadius = global::LanveBex.Droid.Resource.Attribute.cornerRadius;
			global::FlatUI.Resource.Attribute.customBackgroundColor = global::LanveBex.Droid.Resource.Attribute.customBackgroundColor;
			global::FlatUI.Resource.Attribute.fieldStyle = global::LanveBex.Droid.Resource.Attribute.fieldStyle;
			global::FlatUI.Resource.Attribute.fontFamily = global::LanveBex.Droid.Resource.Attribute.fontFamily;
			global::FlatUI.Resource.Attribute.fontWeight = global::LanveBex.Droid.Resource.Attribute.fontWeight;
			global::FlatUI.Resource.Attribute.isFullFlat = global::LanveBex.Droid.Resource.Attribute.isFullFlat;
			global::FlatUI.Resource.Attribute.size = global::LanveBex.Droid.Resource.Attribute.size;
			global::FlatUI.Resource.Attribute.textAppearance = global::LanveBex.Droid.Resource.Attribute.textAppearance;
			global::FlatUI.Resource.Attribute.textColor = global::LanveBex.Droid.Resource.Attribute.textColor;
			global::FlatUI.Resource.Attribute.textPadding = global::LanveBex.Droid.Resource.Attribute.textPadding;
			global::FlatUI.Resource.Attribute.theme = global::LanveBex.Droid.Resource.Attribute.theme;
			global::FlatUI.Resource.Id.Comfortaa = global::LanveBex.Droid.Resource.Id.Comfortaa;
			global::FlatUI.Resource.Id.DroidSans = global::LanveBex.Droid.Resource.Id.DroidSans;
			global::FlatUI.Resource.Id.OpenSans = global::LanveBex.Droid.Resource.Id.OpenSans;
			global::FlatUI.Resource.Id.Roboto = global::LanveBex.Droid.Resource.Id.Roboto;
			global::FlatUI.Resource.Id.bold = global::LanveBex.Droid.Resource.Id.bold;
			global::FlatUI.Resource.Id.box = global::LanveBex.Droid.Resource.Id.box;
			global::FlatUI.Resource.Id.dark = global::LanveBex.Droid.Resource.Id.dark;
			global::FlatUI.Resource.Id.darker = global::LanveBex.Droid.Resource.Id.darker;
			global::FlatUI.Resource.Id.extrabold = global::LanveBex.Droid.Resource.Id.extrabold;
			global::FlatUI.Resource.Id.extralight = global::LanveBex.Droid.Resource.Id.extralight;
			global::FlatUI.Resource.Id.flat = global::LanveBex.Droid.Resource.Id.flat;
			global::FlatUI.Resource.Id.light = global::LanveBex.Droid.Resource.Id.light;
			global::FlatUI.Resource.Id.main = global::LanveBex.Droid.Resource.Id.main;
			global::FlatUI.Resource.Id.none = global::LanveBex.Droid.Resource.Id.none;
			global::FlatUI.Resource.Id.regular = global::LanveBex.Droid.Resource.Id.regular;
			global::FlatUI.Resource.Id.transparent = global::LanveBex.Droid.Resource.Id.transparent;
			global::FlatUI.Resource.String.library_name = global::LanveBex.Droid.Resource.String.library_name;
			global::FlatUI.Resource.Styleable.FlatUI = global::LanveBex.Droid.Resource.Styleable.FlatUI;
			global::FlatUI.Resource.Styleable.FlatUI_backgroundColor = global::LanveBex.Droid.Resource.Styleable.FlatUI_backgroundColor;
			global::FlatUI.Resource.Styleable.FlatUI_cornerRadius = global::LanveBex.Droid.Resource.Styleable.FlatUI_cornerRadius;
			global::FlatUI.Resource.Styleable.FlatUI_customBackgroundColor = global::LanveBex.Droid.Resource.Styleable.FlatUI_customBackgroundColor;
			global::FlatUI.Resource.Styleable.FlatUI_fieldStyle = global::LanveBex.Droid.Resource.Styleable.FlatUI_fieldStyle;
			global::FlatUI.Resource.Styleable.FlatUI_fontFamily = global::LanveBex.Droid.Resource.Styleable.FlatUI_fontFamily;
			global::FlatUI.Resource.Styleable.FlatUI_fontWeight = global::LanveBex.Droid.Resource.Styleable.FlatUI_fontWeight;
			global::FlatUI.Resource.Styleable.FlatUI_isFullFlat = global::LanveBex.Droid.Resource.Styleable.FlatUI_isFullFlat;
			global::FlatUI.Resource.Styleable.FlatUI_size = global::LanveBex.Droid.Resource.Styleable.FlatUI_size;
			global::FlatUI.Resource.Styleable.FlatUI_textAppearance = global::LanveBex.Droid.Resource.Styleable.FlatUI_textAppearance;
			global::FlatUI.Resource.Styleable.FlatUI_textColor = global::LanveBex.Droid.Resource.Styleable.FlatUI_textColor;
			global::FlatUI.Resource.Styleable.FlatUI_textPadding = global::LanveBex.Droid.Resource.Styleable.FlatUI_textPadding;
			global::FlatUI.Resource.Styleable.FlatUI_theme = global::LanveBex.Droid.Resource.Styleable.FlatUI_theme;
		}
		
		public partial class Attribute {
			
			// aapt resource value: 0x7f010015
			public const int ahBarColor = 2130771989;
			
			// aapt resource value: 0x7f01001d
			public const int ahBarLength = 2130771997;
			
			// aapt resource value: 0x7f01001c
			public const int ahBarWidth = 2130771996;
			
			// aapt resource value: 0x7f01001a
			public const int ahCircleColor = 2130771994;
			
			// aapt resource value: 0x7f010019
			public const int ahDelayMillis = 2130771993;
			
			// aapt resource value: 0x7f01001b
			public const int ahRadius = 2130771995;
			
			// aapt resource value: 0x7f010016
			public const int ahRimColor = 2130771990;
			
			// aapt resource value: 0x7f010017
			public const int ahRimWidth = 2130771991;
			
			// aapt resource value: 0x7f010018
			public const int ahSpinSpeed = 2130771992;
			
			// aapt resource value: 0x7f010012
			public const int ahText = 2130771986;
			
			// aapt resource value: 0x7f010013
			public const int ahTextColor = 2130771987;
			
			// aapt resource value: 0x7f010014
			public const int ahTextSize = 2130771988;
			
			// aapt resource value: 0x7f010010
			public const int backgroundColor = 2130771984;
			
			// aapt resource value: 0x7f010003
			public const int buttonSize = 2130771971;
			
			// aapt resource value: 0x7f010002
			public const int circleCrop = 2130771970;
			
			// aapt resource value: 0x7f010004
			public const int colorScheme = 2130771972;
			
			// aapt resource value: 0x7f01000a
			public const int cornerRadius = 2130771978;
			
			// aapt resource value: 0x7f010011
			public const int customBackgroundColor = 2130771985;
			
			// aapt resource value: 0x7f01000e
			public const int fieldStyle = 2130771982;
			
			// aapt resource value: 0x7f010008
			public const int fontFamily = 2130771976;
			
			// aapt resource value: 0x7f010009
			public const int fontWeight = 2130771977;
			
			// aapt resource value: 0x7f010001
			public const int imageAspectRatio = 2130771969;
			
			// aapt resource value: 0x7f010000
			public const int imageAspectRatioAdjust = 2130771968;
			
			// aapt resource value: 0x7f01000d
			public const int isFullFlat = 2130771981;
			
			// aapt resource value: 0x7f010005
			public const int scopeUris = 2130771973;
			
			// aapt resource value: 0x7f01000c
			public const int size = 2130771980;
			
			// aapt resource value: 0x7f010007
			public const int textAppearance = 2130771975;
			
			// aapt resource value: 0x7f01000f
			public const int textColor = 2130771983;
			
			// aapt resource value: 0x7f01000b
			public const int textPadding = 2130771979;
			
			// aapt resource value: 0x7f010006
			public const int theme = 2130771974;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f070008
			public const int common_action_bar_splitter = 2131165192;
			
			// aapt resource value: 0x7f070011
			public const int common_google_signin_btn_text_dark = 2131165201;
			
			// aapt resource value: 0x7f070009
			public const int common_google_signin_btn_text_dark_default = 2131165193;
			
			// aapt resource value: 0x7f07000b
			public const int common_google_signin_btn_text_dark_disabled = 2131165195;
			
			// aapt resource value: 0x7f07000c
			public const int common_google_signin_btn_text_dark_focused = 2131165196;
			
			// aapt resource value: 0x7f07000a
			public const int common_google_signin_btn_text_dark_pressed = 2131165194;
			
			// aapt resource value: 0x7f070012
			public const int common_google_signin_btn_text_light = 2131165202;
			
			// aapt resource value: 0x7f07000d
			public const int common_google_signin_btn_text_light_default = 2131165197;
			
			// aapt resource value: 0x7f07000f
			public const int common_google_signin_btn_text_light_disabled = 2131165199;
			
			// aapt resource value: 0x7f070010
			public const int common_google_signin_btn_text_light_focused = 2131165200;
			
			// aapt resource value: 0x7f07000e
			public const int common_google_signin_btn_text_light_pressed = 2131165198;
			
			// aapt resource value: 0x7f070013
			public const int common_plus_signin_btn_text_dark = 2131165203;
			
			// aapt resource value: 0x7f070000
			public const int common_plus_signin_btn_text_dark_default = 2131165184;
			
			// aapt resource value: 0x7f070002
			public const int common_plus_signin_btn_text_dark_disabled = 2131165186;
			
			// aapt resource value: 0x7f070003
			public const int common_plus_signin_btn_text_dark_focused = 2131165187;
			
			// aapt resource value: 0x7f070001
			public const int common_plus_signin_btn_text_dark_pressed = 2131165185;
			
			// aapt resource value: 0x7f070014
			public const int common_plus_signin_btn_text_light = 2131165204;
			
			// aapt resource value: 0x7f070004
			public const int common_plus_signin_btn_text_light_default = 2131165188;
			
			// aapt resource value: 0x7f070006
			public const int common_plus_signin_btn_text_light_disabled = 2131165190;
			
			// aapt resource value: 0x7f070007
			public const int common_plus_signin_btn_text_light_focused = 2131165191;
			
			// aapt resource value: 0x7f070005
			public const int common_plus_signin_btn_text_light_pressed = 2131165189;
			
			// aapt resource value: 0x7f070015
			public const int transparent = 2131165205;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int add_user_icon = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int big_thumb = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int blue_button = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int common_full_open_on_phone = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int common_google_signin_btn_icon_dark = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int common_google_signin_btn_icon_dark_disabled = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int common_google_signin_btn_icon_dark_focused = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int common_google_signin_btn_icon_dark_normal = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int common_google_signin_btn_icon_dark_pressed = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int common_google_signin_btn_icon_light = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int common_google_signin_btn_icon_light_disabled = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int common_google_signin_btn_icon_light_focused = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int common_google_signin_btn_icon_light_normal = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int common_google_signin_btn_icon_light_pressed = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int common_google_signin_btn_text_dark = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int common_google_signin_btn_text_dark_disabled = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int common_google_signin_btn_text_dark_focused = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int common_google_signin_btn_text_dark_normal = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int common_google_signin_btn_text_dark_pressed = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int common_google_signin_btn_text_light = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int common_google_signin_btn_text_light_disabled = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int common_google_signin_btn_text_light_focused = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int common_google_signin_btn_text_light_normal = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int common_google_signin_btn_text_light_pressed = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int common_ic_googleplayservices = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int common_plus_signin_btn_icon_dark = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int common_plus_signin_btn_icon_dark_disabled = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int common_plus_signin_btn_icon_dark_focused = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int common_plus_signin_btn_icon_dark_normal = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int common_plus_signin_btn_icon_dark_pressed = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int common_plus_signin_btn_icon_light = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int common_plus_signin_btn_icon_light_disabled = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int common_plus_signin_btn_icon_light_focused = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int common_plus_signin_btn_icon_light_normal = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int common_plus_signin_btn_icon_light_pressed = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int common_plus_signin_btn_text_dark = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int common_plus_signin_btn_text_dark_disabled = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int common_plus_signin_btn_text_dark_focused = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int common_plus_signin_btn_text_dark_normal = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int common_plus_signin_btn_text_dark_pressed = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int common_plus_signin_btn_text_light = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int common_plus_signin_btn_text_light_disabled = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int common_plus_signin_btn_text_light_focused = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int common_plus_signin_btn_text_light_normal = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int common_plus_signin_btn_text_light_pressed = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int drawer_shadow_dark = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int drawer_shadow_light = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int folder_open_icon = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int ic_drawer_dark = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int ic_drawer_light = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int ic_drawer_white = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int ic_errorstatus = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int ic_menu_refresh = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int ic_successstatus = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int Icon = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int layer_card_background = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int layer_card_background_selected = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int ZENBENORLogo = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int Placeholder = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int plus_icon = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int poweredby = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int register_icon = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int roundedbg = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int roundedbgdark = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int selector_card_background = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int share_icon = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int thumb = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int drawer_shadow = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int ic_action_plus_thin = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int ic_broken_image = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int ic_drawer = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int ic_menu_addbtn = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int list = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int mfblogo = 2130837577;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f090009
			public const int Comfortaa = 2131296265;
			
			// aapt resource value: 0x7f09000a
			public const int DroidSans = 2131296266;
			
			// aapt resource value: 0x7f090038
			public const int Image = 2131296312;
			
			// aapt resource value: 0x7f09000b
			public const int OpenSans = 2131296267;
			
			// aapt resource value: 0x7f090043
			public const int RelLayout = 2131296323;
			
			// aapt resource value: 0x7f09000c
			public const int Roboto = 2131296268;
			
			// aapt resource value: 0x7f090017
			public const int SearchHeader = 2131296279;
			
			// aapt resource value: 0x7f090000
			public const int adjust_height = 2131296256;
			
			// aapt resource value: 0x7f090001
			public const int adjust_width = 2131296257;
			
			// aapt resource value: 0x7f090006
			public const int auto = 2131296262;
			
			// aapt resource value: 0x7f09000d
			public const int bold = 2131296269;
			
			// aapt resource value: 0x7f090011
			public const int box = 2131296273;
			
			// aapt resource value: 0x7f090041
			public const int btnChangeEmail = 2131296321;
			
			// aapt resource value: 0x7f090042
			public const int btnChangePassword = 2131296322;
			
			// aapt resource value: 0x7f090030
			public const int btnCountry = 2131296304;
			
			// aapt resource value: 0x7f09004d
			public const int btnLogin = 2131296333;
			
			// aapt resource value: 0x7f09004e
			public const int btnQuickShare = 2131296334;
			
			// aapt resource value: 0x7f090053
			public const int btnResendActivation = 2131296339;
			
			// aapt resource value: 0x7f09002c
			public const int btnSubmit = 2131296300;
			
			// aapt resource value: 0x7f09005f
			public const int btnViewTermsAndConditions = 2131296351;
			
			// aapt resource value: 0x7f09001f
			public const int checkbox = 2131296287;
			
			// aapt resource value: 0x7f090060
			public const int chkAgreeTC = 2131296352;
			
			// aapt resource value: 0x7f090055
			public const int content_frame = 2131296341;
			
			// aapt resource value: 0x7f090007
			public const int dark = 2131296263;
			
			// aapt resource value: 0x7f090014
			public const int darker = 2131296276;
			
			// aapt resource value: 0x7f090054
			public const int drawer_layout = 2131296340;
			
			// aapt resource value: 0x7f09000e
			public const int extrabold = 2131296270;
			
			// aapt resource value: 0x7f09000f
			public const int extralight = 2131296271;
			
			// aapt resource value: 0x7f090012
			public const int flat = 2131296274;
			
			// aapt resource value: 0x7f090003
			public const int icon_only = 2131296259;
			
			// aapt resource value: 0x7f090034
			public const int imgLogo = 2131296308;
			
			// aapt resource value: 0x7f090021
			public const int imvgActivityIndicator = 2131296289;
			
			// aapt resource value: 0x7f090046
			public const int intercept_suggestion_comment = 2131296326;
			
			// aapt resource value: 0x7f090047
			public const int intercept_suggestion_done = 2131296327;
			
			// aapt resource value: 0x7f090044
			public const int intercept_suggestion_header = 2131296324;
			
			// aapt resource value: 0x7f090045
			public const int intercept_suggestion_id = 2131296325;
			
			// aapt resource value: 0x7f09002f
			public const int lblConfirmMobile = 2131296303;
			
			// aapt resource value: 0x7f09005a
			public const int lblDateRange = 2131296346;
			
			// aapt resource value: 0x7f090035
			public const int lblFastXRays = 2131296309;
			
			// aapt resource value: 0x7f090026
			public const int lblForgotPassword = 2131296294;
			
			// aapt resource value: 0x7f090037
			public const int lblInformation = 2131296311;
			
			// aapt resource value: 0x7f090051
			public const int lblMobileActivation = 2131296337;
			
			// aapt resource value: 0x7f09003e
			public const int lblMyAccount = 2131296318;
			
			// aapt resource value: 0x7f090058
			public const int lblNumberOfDays = 2131296344;
			
			// aapt resource value: 0x7f090056
			public const int left_drawer = 2131296342;
			
			// aapt resource value: 0x7f090008
			public const int light = 2131296264;
			
			// aapt resource value: 0x7f09004c
			public const int linearLayout1 = 2131296332;
			
			// aapt resource value: 0x7f09004f
			public const int linearLayout2 = 2131296335;
			
			// aapt resource value: 0x7f09001b
			public const int linearText = 2131296283;
			
			// aapt resource value: 0x7f09004a
			public const int loadingImage = 2131296330;
			
			// aapt resource value: 0x7f090048
			public const int loadingProgressBar = 2131296328;
			
			// aapt resource value: 0x7f09004b
			public const int loadingProgressWheel = 2131296331;
			
			// aapt resource value: 0x7f09003d
			public const int lvwFilmBags = 2131296317;
			
			// aapt resource value: 0x7f090019
			public const int lvwSearch = 2131296281;
			
			// aapt resource value: 0x7f09005e
			public const int lvwSeries = 2131296350;
			
			// aapt resource value: 0x7f090015
			public const int main = 2131296277;
			
			// aapt resource value: 0x7f090002
			public const int none = 2131296258;
			
			// aapt resource value: 0x7f090010
			public const int regular = 2131296272;
			
			// aapt resource value: 0x7f09005d
			public const int reportView = 2131296349;
			
			// aapt resource value: 0x7f090016
			public const int searchLinearLayout = 2131296278;
			
			// aapt resource value: 0x7f09003c
			public const int seriesLinearLayout = 2131296316;
			
			// aapt resource value: 0x7f090004
			public const int standard = 2131296260;
			
			// aapt resource value: 0x7f090024
			public const int tableLayout1 = 2131296292;
			
			// aapt resource value: 0x7f090023
			public const int tableLayoutMain = 2131296291;
			
			// aapt resource value: 0x7f090027
			public const int tableRow11 = 2131296295;
			
			// aapt resource value: 0x7f090025
			public const int tableRow22 = 2131296293;
			
			// aapt resource value: 0x7f09002b
			public const int tableRow3 = 2131296299;
			
			// aapt resource value: 0x7f09003a
			public const int textBottom = 2131296314;
			
			// aapt resource value: 0x7f090039
			public const int textTop = 2131296313;
			
			// aapt resource value: 0x7f090049
			public const int textViewStatus = 2131296329;
			
			// aapt resource value: 0x7f090013
			public const int transparent = 2131296275;
			
			// aapt resource value: 0x7f090052
			public const int txtActivationCode = 2131296338;
			
			// aapt resource value: 0x7f09002a
			public const int txtConfirmEmail = 2131296298;
			
			// aapt resource value: 0x7f09002e
			public const int txtConfirmNewPassword = 2131296302;
			
			// aapt resource value: 0x7f090033
			public const int txtCountry = 2131296307;
			
			// aapt resource value: 0x7f090032
			public const int txtCountryPhoneCode = 2131296306;
			
			// aapt resource value: 0x7f090064
			public const int txtDOB = 2131296356;
			
			// aapt resource value: 0x7f09005b
			public const int txtDateFrom = 2131296347;
			
			// aapt resource value: 0x7f09005c
			public const int txtDateTo = 2131296348;
			
			// aapt resource value: 0x7f09001e
			public const int txtDetails = 2131296286;
			
			// aapt resource value: 0x7f090029
			public const int txtEmail = 2131296297;
			
			// aapt resource value: 0x7f09003f
			public const int txtFirstName = 2131296319;
			
			// aapt resource value: 0x7f090040
			public const int txtLastName = 2131296320;
			
			// aapt resource value: 0x7f090063
			public const int txtMRN = 2131296355;
			
			// aapt resource value: 0x7f090031
			public const int txtMobile = 2131296305;
			
			// aapt resource value: 0x7f09002d
			public const int txtNewPassword = 2131296301;
			
			// aapt resource value: 0x7f090059
			public const int txtNumberOfDays = 2131296345;
			
			// aapt resource value: 0x7f090057
			public const int txtNumberOfUses = 2131296343;
			
			// aapt resource value: 0x7f090062
			public const int txtOrgCode = 2131296354;
			
			// aapt resource value: 0x7f090028
			public const int txtPassword = 2131296296;
			
			// aapt resource value: 0x7f090036
			public const int txtQuickAccessCode = 2131296310;
			
			// aapt resource value: 0x7f090018
			public const int txtSearchHeader = 2131296280;
			
			// aapt resource value: 0x7f090065
			public const int txtStudyCode = 2131296357;
			
			// aapt resource value: 0x7f09001c
			public const int txtStudyDateTime = 2131296284;
			
			// aapt resource value: 0x7f090061
			public const int txtStudyDesciprion = 2131296353;
			
			// aapt resource value: 0x7f09001d
			public const int txtStudyDesciption = 2131296285;
			
			// aapt resource value: 0x7f09003b
			public const int txtUsername = 2131296315;
			
			// aapt resource value: 0x7f090050
			public const int txtVersion = 2131296336;
			
			// aapt resource value: 0x7f090022
			public const int webViewZENBENOR = 2131296290;
			
			// aapt resource value: 0x7f090020
			public const int webviewlayout = 2131296288;
			
			// aapt resource value: 0x7f090005
			public const int wide = 2131296261;
			
			// aapt resource value: 0x7f09001a
			public const int widget28 = 2131296282;
			
			// aapt resource value: 0x7f090066
			public const int AccTextNumber = 2131296358;
			
			// aapt resource value: 0x7f090067
			public const int AddUpdateEmailButton = 2131296359;
			
			// aapt resource value: 0x7f090068
			public const int ChangePassword = 2131296360;
			
			// aapt resource value: 0x7f090069
			public const int DOB = 2131296361;
			
			// aapt resource value: 0x7f09006a
			public const int Email = 2131296362;
			
			// aapt resource value: 0x7f09006b
			public const int FilmBagRowDetails = 2131296363;
			
			// aapt resource value: 0x7f09006c
			public const int FilmBagRowViewing = 2131296364;
			
			// aapt resource value: 0x7f09006d
			public const int FirstName = 2131296365;
			
			// aapt resource value: 0x7f09006e
			public const int ImageViewLogo = 2131296366;
			
			// aapt resource value: 0x7f09006f
			public const int LastName = 2131296367;
			
			// aapt resource value: 0x7f090070
			public const int OrgCode = 2131296368;
			
			// aapt resource value: 0x7f090071
			public const int Password = 2131296369;
			
			// aapt resource value: 0x7f090072
			public const int PatientID = 2131296370;
			
			// aapt resource value: 0x7f090073
			public const int StudyDateDetailsRow = 2131296371;
			
			// aapt resource value: 0x7f090074
			public const int StudyDateRow = 2131296372;
			
			// aapt resource value: 0x7f090075
			public const int StudyDetailsRow = 2131296373;
			
			// aapt resource value: 0x7f090076
			public const int StudySelectRow = 2131296374;
			
			// aapt resource value: 0x7f090077
			public const int WebViewTest = 2131296375;
			
			// aapt resource value: 0x7f090078
			public const int acEditText = 2131296376;
			
			// aapt resource value: 0x7f090079
			public const int agreeTermsAndConditions = 2131296377;
			
			// aapt resource value: 0x7f09007a
			public const int btnCreateLogin = 2131296378;
			
			// aapt resource value: 0x7f09007b
			public const int btnSubmitQuickAccessRequest = 2131296379;
			
			// aapt resource value: 0x7f09007c
			public const int btnTermsAndConditions = 2131296380;
			
			// aapt resource value: 0x7f09007d
			public const int buttonUpdate = 2131296381;
			
			// aapt resource value: 0x7f09007e
			public const int checkboxAgreeTermsConditions = 2131296382;
			
			// aapt resource value: 0x7f09007f
			public const int cmbCountry = 2131296383;
			
			// aapt resource value: 0x7f090080
			public const int confirmButton = 2131296384;
			
			// aapt resource value: 0x7f090081
			public const int confirmNewPasswordText = 2131296385;
			
			// aapt resource value: 0x7f090082
			public const int countryCode = 2131296386;
			
			// aapt resource value: 0x7f090083
			public const int countryName = 2131296387;
			
			// aapt resource value: 0x7f090084
			public const int countrySelection = 2131296388;
			
			// aapt resource value: 0x7f090085
			public const int drawerLayout = 2131296389;
			
			// aapt resource value: 0x7f090086
			public const int drawerList = 2131296390;
			
			// aapt resource value: 0x7f090087
			public const int editTextConfirmEmail = 2131296391;
			
			// aapt resource value: 0x7f090088
			public const int editTextEmail = 2131296392;
			
			// aapt resource value: 0x7f090089
			public const int editTextPassword = 2131296393;
			
			// aapt resource value: 0x7f09008a
			public const int filmbagslistview = 2131296394;
			
			// aapt resource value: 0x7f09008b
			public const int firstName = 2131296395;
			
			// aapt resource value: 0x7f09008c
			public const int forgot = 2131296396;
			
			// aapt resource value: 0x7f09008d
			public const int forgotYourPasswordTextView = 2131296397;
			
			// aapt resource value: 0x7f09008e
			public const int fragmentContainer = 2131296398;
			
			// aapt resource value: 0x7f09008f
			public const int lastName = 2131296399;
			
			// aapt resource value: 0x7f090090
			public const int listView = 2131296400;
			
			// aapt resource value: 0x7f090091
			public const int listViewStudies = 2131296401;
			
			// aapt resource value: 0x7f090092
			public const int llProgress = 2131296402;
			
			// aapt resource value: 0x7f090093
			public const int llprogress = 2131296403;
			
			// aapt resource value: 0x7f090094
			public const int loginButton = 2131296404;
			
			// aapt resource value: 0x7f090095
			public const int lvSeriesList = 2131296405;
			
			// aapt resource value: 0x7f090096
			public const int mobile = 2131296406;
			
			// aapt resource value: 0x7f090097
			public const int mobileEditText = 2131296407;
			
			// aapt resource value: 0x7f090098
			public const int newPasswordText = 2131296408;
			
			// aapt resource value: 0x7f090099
			public const int nextButton = 2131296409;
			
			// aapt resource value: 0x7f09009a
			public const int password = 2131296410;
			
			// aapt resource value: 0x7f09009b
			public const int passwordEditText = 2131296411;
			
			// aapt resource value: 0x7f09009c
			public const int passwordText = 2131296412;
			
			// aapt resource value: 0x7f09009d
			public const int pbProgress = 2131296413;
			
			// aapt resource value: 0x7f09009e
			public const int previousButton = 2131296414;
			
			// aapt resource value: 0x7f09009f
			public const int progressBar1 = 2131296415;
			
			// aapt resource value: 0x7f0900a0
			public const int quickAccess = 2131296416;
			
			// aapt resource value: 0x7f0900a1
			public const int quickAccessButton = 2131296417;
			
			// aapt resource value: 0x7f0900a2
			public const int quickShareDateFrom = 2131296418;
			
			// aapt resource value: 0x7f0900a3
			public const int quickShareDateTo = 2131296419;
			
			// aapt resource value: 0x7f0900a4
			public const int quickShareNumberOfDays = 2131296420;
			
			// aapt resource value: 0x7f0900a5
			public const int quickShareNumberOfUses = 2131296421;
			
			// aapt resource value: 0x7f0900a6
			public const int quickShareShareButton = 2131296422;
			
			// aapt resource value: 0x7f0900a7
			public const int register = 2131296423;
			
			// aapt resource value: 0x7f0900a8
			public const int requestForPasswordButton = 2131296424;
			
			// aapt resource value: 0x7f0900a9
			public const int resendButton = 2131296425;
			
			// aapt resource value: 0x7f0900aa
			public const int seriesDescription = 2131296426;
			
			// aapt resource value: 0x7f0900ab
			public const int seriesNumberAndModality = 2131296427;
			
			// aapt resource value: 0x7f0900ac
			public const int seriesThumbnail = 2131296428;
			
			// aapt resource value: 0x7f0900ad
			public const int submitButton = 2131296429;
			
			// aapt resource value: 0x7f0900ae
			public const int termConditions = 2131296430;
			
			// aapt resource value: 0x7f0900af
			public const int textViewNumberOfScans = 2131296431;
			
			// aapt resource value: 0x7f0900b0
			public const int txtQuickAccess = 2131296432;
			
			// aapt resource value: 0x7f0900b1
			public const int updatePasswordButton = 2131296433;
			
			// aapt resource value: 0x7f0900b2
			public const int username = 2131296434;
			
			// aapt resource value: 0x7f0900b3
			public const int usernameEditText = 2131296435;
			
			// aapt resource value: 0x7f0900b4
			public const int versionTextView = 2131296436;
			
			// aapt resource value: 0x7f0900b5
			public const int webview = 2131296437;
			
			// aapt resource value: 0x7f0900b6
			public const int wvBrowserView = 2131296438;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			// aapt resource value: 0x7f060000
			public const int google_play_services_version = 2131099648;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int AvailableStudies = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int AvailableStudiesListItem = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int Browser = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int ChangeEmail = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int ChangePassword = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int ConfirmMobile = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int CountryListItem = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int CountrySelection = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int FastXRays = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int FilmBag = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int FilmBagListItem = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int FilmBagsListItem = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int ForgotPassword = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int fragment_filmbags = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int fragment_myaccount = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int Image = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int intercept_suggestion_layout = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int item_menu = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int loading = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int loadingimage = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int loadingprogress = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int Login = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int MobileActivation = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int page_home_view = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int PromoListItem = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int QuickShare = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int Report = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int Series = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int SeriesListItem = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int SignUp = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int SignUpMobile = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int StripeCardsListeItem = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int Subscribe = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int AvailableStudyRow = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int Browser_View = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int ConfirmMobileLayout = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int CountrySelectionPartial = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int DrawerListItem = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int FastXRaysFragment = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int FastXRaysLayout = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int FilmBagRow = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int FilmBagRow2 = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int FilmBags = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int FilmbagLayout = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int Home = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int MobileActivationLayout = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int MyAccount = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int PromotionFilmBagRow = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int Report_View = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int SeriesListPartial = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int Series_List = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int SignUpLayout = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int SubscribeActivityLayout = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int WebBrowser = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int availableStudiesLayout = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int changeEmailLayout = 2130903095;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Raw {
			
			// aapt resource value: 0x7f040000
			public const int gtm_analytics = 2130968576;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f050020
			public const int app_name = 2131034144;
			
			// aapt resource value: 0x7f050001
			public const int auth_google_play_services_client_facebook_display_name = 2131034113;
			
			// aapt resource value: 0x7f050000
			public const int auth_google_play_services_client_google_display_name = 2131034112;
			
			// aapt resource value: 0x7f050018
			public const int common_google_play_services_api_unavailable_text = 2131034136;
			
			// aapt resource value: 0x7f05000a
			public const int common_google_play_services_enable_button = 2131034122;
			
			// aapt resource value: 0x7f050009
			public const int common_google_play_services_enable_text = 2131034121;
			
			// aapt resource value: 0x7f050008
			public const int common_google_play_services_enable_title = 2131034120;
			
			// aapt resource value: 0x7f050007
			public const int common_google_play_services_install_button = 2131034119;
			
			// aapt resource value: 0x7f050005
			public const int common_google_play_services_install_text_phone = 2131034117;
			
			// aapt resource value: 0x7f050006
			public const int common_google_play_services_install_text_tablet = 2131034118;
			
			// aapt resource value: 0x7f050004
			public const int common_google_play_services_install_title = 2131034116;
			
			// aapt resource value: 0x7f050013
			public const int common_google_play_services_invalid_account_text = 2131034131;
			
			// aapt resource value: 0x7f050012
			public const int common_google_play_services_invalid_account_title = 2131034130;
			
			// aapt resource value: 0x7f050011
			public const int common_google_play_services_network_error_text = 2131034129;
			
			// aapt resource value: 0x7f050010
			public const int common_google_play_services_network_error_title = 2131034128;
			
			// aapt resource value: 0x7f050003
			public const int common_google_play_services_notification_ticker = 2131034115;
			
			// aapt resource value: 0x7f05001c
			public const int common_google_play_services_restricted_profile_text = 2131034140;
			
			// aapt resource value: 0x7f05001b
			public const int common_google_play_services_restricted_profile_title = 2131034139;
			
			// aapt resource value: 0x7f05001a
			public const int common_google_play_services_sign_in_failed_text = 2131034138;
			
			// aapt resource value: 0x7f050019
			public const int common_google_play_services_sign_in_failed_title = 2131034137;
			
			// aapt resource value: 0x7f050002
			public const int common_google_play_services_unknown_issue = 2131034114;
			
			// aapt resource value: 0x7f050015
			public const int common_google_play_services_unsupported_text = 2131034133;
			
			// aapt resource value: 0x7f050014
			public const int common_google_play_services_unsupported_title = 2131034132;
			
			// aapt resource value: 0x7f050016
			public const int common_google_play_services_update_button = 2131034134;
			
			// aapt resource value: 0x7f05000c
			public const int common_google_play_services_update_text = 2131034124;
			
			// aapt resource value: 0x7f05000b
			public const int common_google_play_services_update_title = 2131034123;
			
			// aapt resource value: 0x7f05000f
			public const int common_google_play_services_updating_text = 2131034127;
			
			// aapt resource value: 0x7f05000e
			public const int common_google_play_services_updating_title = 2131034126;
			
			// aapt resource value: 0x7f05000d
			public const int common_google_play_services_wear_update_text = 2131034125;
			
			// aapt resource value: 0x7f050017
			public const int common_open_on_phone = 2131034135;
			
			// aapt resource value: 0x7f05001d
			public const int common_signin_button_text = 2131034141;
			
			// aapt resource value: 0x7f05001e
			public const int common_signin_button_text_long = 2131034142;
			
			// aapt resource value: 0x7f050022
			public const int drawer_close = 2131034146;
			
			// aapt resource value: 0x7f050021
			public const int drawer_open = 2131034145;
			
			// aapt resource value: 0x7f05001f
			public const int library_name = 2131034143;
			
			// aapt resource value: 0x7f050023
			public const int closeDrawer = 2131034147;
			
			// aapt resource value: 0x7f050024
			public const int openDrawer = 2131034148;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f080009
			public const int ZENBENORActionBar = 2131230729;
			
			// aapt resource value: 0x7f080008
			public const int LanveBexTheme = 2131230728;
			
			// aapt resource value: 0x7f08000a
			public const int ZENBENORTextAppearance = 2131230730;
			
			// aapt resource value: 0x7f080006
			public const int MyBaseTheme = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int MyTheme = 2131230727;
			
			// aapt resource value: 0x7f080005
			public const int button_text = 2131230725;
			
			// aapt resource value: 0x7f080004
			public const int intercept_suggestion_background = 2131230724;
			
			// aapt resource value: 0x7f080001
			public const int intercept_suggestion_commentstyle = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int intercept_suggestion_donebuttonstyle = 2131230722;
			
			// aapt resource value: 0x7f080000
			public const int intercept_suggestion_headerstyle = 2131230720;
			
			// aapt resource value: 0x7f080003
			public const int intercept_suggestion_idstyle = 2131230723;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			
			// aapt resource value: [0x7F010006,0x7F010007,0x7F010008,0x7F010009,0x7F01000A,0x7F01000B,0x7F01000C,0x7F01000D,0x7F01000E,0x7F01000F,0x7F010010,0x7F010011]
			public static int[] FlatUI = new int[] {
					2130771974,
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979,
					2130771980,
					2130771981,
					2130771982,
					2130771983,
					2130771984,
					2130771985};
			
			// aapt resource value: 10
			public const int FlatUI_backgroundColor = 10;
			
			// aapt resource value: 4
			public const int FlatUI_cornerRadius = 4;
			
			// aapt resource value: 11
			public const int FlatUI_customBackgroundColor = 11;
			
			// aapt resource value: 8
			public const int FlatUI_fieldStyle = 8;
			
			// aapt resource value: 2
			public const int FlatUI_fontFamily = 2;
			
			// aapt resource value: 3
			public const int FlatUI_fontWeight = 3;
			
			// aapt resource value: 7
			public const int FlatUI_isFullFlat = 7;
			
			// aapt resource value: 6
			public const int FlatUI_size = 6;
			
			// aapt resource value: 1
			public const int FlatUI_textAppearance = 1;
			
			// aapt resource value: 9
			public const int FlatUI_textColor = 9;
			
			// aapt resource value: 5
			public const int FlatUI_textPadding = 5;
			
			// aapt resource value: 0
			public const int FlatUI_theme = 0;
			
			// aapt resource value: [0x7F010000,0x7F010001,0x7F010002]
			public static int[] LoadingImageView = new int[] {
					2130771968,
					2130771969,
					2130771970};
			
			// aapt resource value: 2
			public const int LoadingImageView_circleCrop = 2;
			
			// aapt resource value: 1
			public const int LoadingImageView_imageAspectRatio = 1;
			
			// aapt resource value: 0
			public const int LoadingImageView_imageAspectRatioAdjust = 0;
			
			// aapt resource value: [0x7F010012,0x7F010013,0x7F010014,0x7F010015,0x7F010016,0x7F010017,0x7F010018,0x7F010019,0x7F01001A,0x7F01001B,0x7F01001C,0x7F01001D]
			public static int[] ProgressWheel = new int[] {
					2130771986,
					2130771987,
					2130771988,
					2130771989,
					2130771990,
					2130771991,
					2130771992,
					2130771993,
					2130771994,
					2130771995,
					2130771996,
					2130771997};
			
			// aapt resource value: 3
			public const int ProgressWheel_ahBarColor = 3;
			
			// aapt resource value: 11
			public const int ProgressWheel_ahBarLength = 11;
			
			// aapt resource value: 10
			public const int ProgressWheel_ahBarWidth = 10;
			
			// aapt resource value: 8
			public const int ProgressWheel_ahCircleColor = 8;
			
			// aapt resource value: 7
			public const int ProgressWheel_ahDelayMillis = 7;
			
			// aapt resource value: 9
			public const int ProgressWheel_ahRadius = 9;
			
			// aapt resource value: 4
			public const int ProgressWheel_ahRimColor = 4;
			
			// aapt resource value: 5
			public const int ProgressWheel_ahRimWidth = 5;
			
			// aapt resource value: 6
			public const int ProgressWheel_ahSpinSpeed = 6;
			
			// aapt resource value: 0
			public const int ProgressWheel_ahText = 0;
			
			// aapt resource value: 1
			public const int ProgressWheel_ahTextColor = 1;
			
			// aapt resource value: 2
			public const int ProgressWheel_ahTextSize = 2;
			
			// aapt resource value: [0x7F010003,0x7F010004,0x7F010005]
			public static int[] SignInButton = new int[] {
					2130771971,
					2130771972,
					2130771973};
			
			// aapt resource value: 0
			public const int SignInButton_buttonSize = 0;
			
			// aapt resource value: 1
			public const int SignInButton_colorScheme = 1;
			
			// aapt resource value: 2
			public const int SignInButton_scopeUris = 2;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591

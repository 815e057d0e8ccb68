// Stand-in for the portal's routes: each answer is worked out from the Store and
// the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    public partial class Portal
    {
        Reply Route(Call c)
        {
            if (c.Is("GET", "logos", "*", "*")) return Logo(c);
            if (c.Path[0] == "auth" || c.Path[0] == "my" || (c.Path.Length == 1 && c.Path[0].StartsWith("am-"))) return Web(c);

            bool noClientCheck = c.Path[0] == "oauth" && (c.Is("POST", "oauth", "create") || c.Is("POST", "oauth", "create", "mobile") || c.Is("POST", "oauth", "request_token") || c.Is("POST", "oauth", "otp"));
            var clientId = c["client_id"] ?? (string)c.Json["client_id"];
            if (!noClientCheck && clientId != Store.ClientId) return Reply.Message(400, "Invalid client.");

            if (c.Is("POST", "api", "v3", "oauth", "token")) return Token(c.Json);
            if (c.Is("POST", "v3", "oauth", "refresh")) return Refresh(c);
            if (c.Path[0] == "oauth") return OAuth(c);
            if (c.Is("GET", "api", "studies", "*", "series", "*", "thumbnail")) return Thumbnail(c);
            if (c.Is("GET", "api", "studies", "*", "series", "*", "sops", "*", "frames", "*")) return Frame(c);

            var account = Store.ByAccessToken(c.Header("X-Access-Token"));
            if (c.Is("GET", "api", "studies", "*", "series", "*", "sops")) return Sops(c, account);
            if (c.Is("GET", "api", "studies", "series", "qs")) return QuickShareSeries(c);
            if (account == null) return Reply.Message(403, "Your session has expired.");

            if (c.Is("GET", "api", "users")) return Reply.Json(200, new { account.FirstName, account.LastName, account.Email, ChangePasswordOnNextLogin = account.TemporaryPassword });
            if (c.Is("POST", "api", "users", "password")) return ChangePassword(account, c.Json);
            if (c.Is("POST", "api", "users", "email")) return ChangeEmail(account, c.Json);
            if (c.Is("GET", "api", "studies", "examinations", "count")) return FilmBagCounts(account);
            if (c.Is("GET", "api", "promotions")) return Promotion(account, c["filmBag"]);
            if (c.Is("GET", "api", "studies", "filmbag", "*")) return FilmBagStudies(account, c.Path[3]);
            if (c.Is("GET", "api", "studies", "*", "series")) return Series(account, c.Path[2]);
            if (c.Is("GET", "api", "reports", "*")) return Report(account, c.Path[2]);
            if (c.Is("POST", "api", "shares")) return Share(account, c);
            if (c.Is("GET", "api", "studies", "list", "all-unsubscribed")) return Reply.Json(200, Store.Studies.Where(s => s.Owner == account && s.FilmBag == null && s.Listed).Select(StudyJson));
            if (c.Is("POST", "api", "studies", "subscribe", "study")) return SubscribeStudy(account, c["study"]);
            if (c.Is("POST", "api", "studies", "subscribe")) return SubscribeByDetails(account, c);
            if (c.Is("POST", "api", "tokens") || c.Is("DELETE", "api", "tokens")) return DeviceToken(account, c);
            return Reply.Message(404, "No such route.");
        }

        #region Accounts

        Reply Token(JObject body)
        {
            var account = Store.FindUser((string)body["username"]);
            if ((string)body["grant_type"] != "password" || account == null || account.Password != (string)body["password"]) return Reply.Message(404, "Incorrect username or password.");
            if (account.ActivationCode != null) return Reply.Json(401, new { Message = "Account activation required.", AdditionalData = new { Code = account.ActivationCode } });
            if (!account.EmailActivated) return Reply.Message(403, "User account has not been activated.");
            if (!account.MobileActivated) return Reply.Message(403, "User mobile account has not been activated.");
            return Tokens(Store.SignIn(account));
        }

        Reply Tokens(Grant[] grants)
        {
            return Reply.Json(200, new
            {
                AccessToken = grants[0].Token,
                RefreshToken = grants[1].Token,
                ExpiresIn = Store.AccessTokenSeconds,
                RefreshTokenExpiresIn = Store.RefreshTokenSeconds
            });
        }

        Reply Refresh(Call c)
        {
            var refresh = Store.RefreshTokens.FirstOrDefault(g => g.Token == c["refresh_token"]);
            if (c["grant_type"] != "refresh_token" || refresh == null || refresh.Expires <= DateTime.UtcNow) return Reply.Message(401, "Invalid refresh token.");
            Store.RefreshTokens.Remove(refresh);
            return Tokens(Store.SignIn(refresh.Account));
        }

        Reply OAuth(Call c)
        {
            if (c.Is("POST", "oauth", "create") || c.Is("POST", "oauth", "create", "mobile"))
            {
                bool byMobile = c.Path.Length == 3;
                var username = byMobile ? c["mobile"] : c["email"];
                if (new[] { c["firstName"], c["lastName"], username, c["password"] }.Any(string.IsNullOrWhiteSpace)) return Reply.Message(400, "All fields must be completed.");
                if (!byMobile && !username.Contains("@")) return Reply.Message(400, "Invalid email address.");
                if (Store.FindUser(username) != null) return Reply.Message(409, "An account with these details already exists.");
                var account = new Account { FirstName = c["firstName"], LastName = c["lastName"], Password = c["password"] };
                if (byMobile)
                {
                    account.Mobile = Store.NormaliseMobile(username);
                    account.MobileActivated = false;
                    SendSms(account);
                }
                else
                {
                    account.Email = username;
                    account.EmailActivated = false;
                    SendMail(account, "Welcome to My Film Bag. Follow the link in this email to activate your account.");
                }
                Store.Accounts.Add(account);
                return Reply.Json(200, new { });
            }
            if (c.Is("POST", "oauth", "activation", "resend", "mobile"))
            {
                var account = Store.FindUser(c["mobile"]);
                if (account == null || account.Mobile == null) return Reply.Message(404, "No account has this mobile number.");
                SendSms(account);
                return Reply.Json(200, new { });
            }
            if (c.Is("POST", "oauth", "activation", "resend") || c.Is("POST", "oauth", "password", "forgot"))
            {
                var account = Store.FindUser(c["usernameOrEmail"]);
                bool resend = c.Path[1] == "activation";
                if (account == null || (resend && account.EmailActivated)) return Reply.Message(404, "No account needs this.");
                SendMail(account, resend ? "Follow the link in this email to activate your account." : "Follow the link in this email to reset your password.");
                return Reply.Json(200, new { });
            }
            if (c.Is("POST", "oauth", "request_token"))
            {
                if (string.IsNullOrEmpty(c["oauth_consumer_key"]) || string.IsNullOrEmpty(c["oauth_nonce"])) return Reply.Json(400, new { ExceptionMessage = "Missing OAuth parameters." });
                var token = Store.NewToken();
                Store.RequestTokens[token] = null;
                return Reply.Json(200, new JObject { { "oauth_callback_confirmed", true }, { "oauth_token", token } });
            }
            if (c.Is("POST", "oauth", "otp"))
            {
                var account = Store.FindUser(c["mobile"]);
                if (account == null || !Store.RequestTokens.ContainsKey(c["oauth_token"] ?? "") || string.IsNullOrEmpty(account.SmsCode) || account.SmsCode != c["code"])
                {
                    return Reply.Message(400, "The code is not valid.");
                }
                account.MobileActivated = true;
                account.SmsCode = null;
                Store.RequestTokens.Remove(c["oauth_token"]);
                Store.AccessTokens.Add(new Grant { Token = c["oauth_token"], Account = account, Expires = DateTime.UtcNow.AddSeconds(Store.AccessTokenSeconds) });
                return Reply.Text(200, c["code"]);
            }
            return Reply.Message(404, "No such route.");
        }

        void SendSms(Account account)
        {
            account.SmsCode = Store.NewDigits(6);
            Log(string.Format("SMS to {0}: Your My Film Bag code is {1}", account.Mobile, account.SmsCode));
        }

        void SendMail(Account account, string text)
        {
            account.Mail.Add(text);
            Log(string.Format("Email to {0}: {1}", account.Email ?? account.Mobile, text));
        }

        Reply ChangePassword(Account account, JObject body)
        {
            if ((string)body["CurrentPassword"] != account.Password) return Reply.Message(400, "The current password is incorrect.");
            if (string.IsNullOrWhiteSpace((string)body["NewPassword"])) return Reply.Message(400, "The new password cannot be empty.");
            if ((string)body["NewPassword"] != (string)body["ConfirmPassword"]) return Reply.Message(400, "The new password and its confirmation do not match.");
            account.Password = (string)body["NewPassword"];
            account.TemporaryPassword = false;
            return Reply.Json(200, new { });
        }

        Reply ChangeEmail(Account account, JObject body)
        {
            var email = (string)body["NewEmail"];
            if ((string)body["CurrentPassword"] != account.Password) return Reply.Message(400, "The password is incorrect.");
            if (string.IsNullOrWhiteSpace(email) || email != (string)body["ConfirmEmail"]) return Reply.Message(400, "The email addresses do not match.");
            var other = Store.FindUser(email);
            if (other != null && other != account) return Reply.Message(409, "This email address is already in use.");
            account.PendingEmail = email;
            Log(string.Format("Email to {0}: Confirm your new email address for My Film Bag.", email));
            return Reply.Json(200, new { });
        }

        Reply DeviceToken(Account account, Call c)
        {
            var token = (string)c.Json["Token"];
            if (string.IsNullOrWhiteSpace(token)) return Reply.Message(400, "No token.");
            if (c.Method == "DELETE") account.DeviceTokens.Remove(token);
            else if (!account.DeviceTokens.Contains(token)) account.DeviceTokens.Add(token);
            return Reply.Json(200, new { });
        }

        #endregion

        #region Film bags and studies

        Reply FilmBagCounts(Account account)
        {
            return Reply.Json(200, Store.FilmBags.Where(b => b.Owner == account).Select(b => new
            {
                OrganisationGUID = b.Organisation.Guid,
                FilmBagGUID = b.Guid,
                FilmBagName = b.Name,
                FilmBagTypeEnum = 0,
                b.Organisation.Name,
                b.Organisation.Code,
                FilmBagCode = b.Organisation.Code,
                b.Organisation.Description,
                b.Organisation.Website,
                TotalExaminations = Store.Studies.Count(s => s.FilmBag == b),
                SmallLogo = LogoUrl(b.Organisation, "small"),
                MediumLogo = LogoUrl(b.Organisation, "medium"),
                LargeLogo = LogoUrl(b.Organisation, "large")
            }));
        }

        string LogoUrl(Organisation organisation, string size)
        {
            return string.Format("{0}/logos/{1}/{2}.png", BaseUrl, organisation.Guid, size);
        }

        Reply Logo(Call c)
        {
            var organisation = Store.Organisations.FirstOrDefault(o => o.Guid.ToString() == c.Path[1]);
            int side = c.Path[2] == "large.png" ? 256 : c.Path[2] == "medium.png" ? 128 : c.Path[2] == "small.png" ? 64 : 0;
            return organisation == null || side == 0 ? Reply.Message(404, "No such logo.") : Reply.Png(Png.Blank(side, side));
        }

        Reply Promotion(Account account, string filmBag)
        {
            var offer = Store.Promotions.FirstOrDefault(p => p.FilmBag.Owner == account && p.OfferEnds > DateTime.UtcNow && (filmBag == null || p.FilmBag.Guid.ToString() == filmBag));
            if (offer == null) return new Reply { Status = 204 };
            return Reply.Json(200, new
            {
                offer.Id,
                FilmBagGuid = offer.FilmBag.Guid,
                OrganisationGuid = offer.FilmBag.Organisation.Guid,
                offer.Code,
                offer.CreatedAt,
                ExpiresAt = offer.OfferEnds,
                OfferEndsForExamination = offer.OfferEnds
            });
        }

        Reply FilmBagStudies(Account account, string filmBag)
        {
            var bag = Store.FilmBags.FirstOrDefault(b => b.Guid.ToString() == filmBag && b.Owner == account);
            if (bag == null) return Reply.Message(404, "No such film bag.");
            return Reply.Json(200, Store.Studies.Where(s => s.FilmBag == bag).Select(StudyJson));
        }

        static object StudyJson(StudyRecord s)
        {
            return new
            {
                GUID = s.Guid,
                StudyInstanceUid = s.Uid,
                s.PatientId,
                s.PatientsName,
                PatientsBirthDate = s.BirthDate,
                StudyDate = s.Date,
                StudyTime = s.Time,
                AccessionNumber = s.Accession,
                StudyDescription = s.Description,
                ReferringPhysiciansName = s.Referrer,
                NumberOfStudyRelatedSeries = s.Series.Count,
                NumberOfStudyRelatedInstances = s.Series.Sum(r => r.Images.Count),
                IsRemote = s.Remote,
                s.Locked,
                s.LockedReason,
                s.ReportId
            };
        }

        static object[] SeriesJson(StudyRecord study)
        {
            return study.Series.Select(r => (object)new
            {
                Study = new { StudyInstanceUid = study.Uid },
                r.Modality,
                SeriesInstanceUid = r.Uid,
                SeriesNumber = r.Number,
                SeriesDescription = r.Description,
                NumberOfSeriesRelatedInstances = r.Images.Count
            }).ToArray();
        }

        Reply Series(Account account, string studyUid)
        {
            var study = Store.Studies.FirstOrDefault(s => s.Uid == studyUid && s.Owner == account && s.FilmBag != null);
            if (study == null) return Reply.Message(404, "No such scan.");
            if (study.Locked) return Reply.Message(403, study.LockedReason);
            return Reply.Json(200, SeriesJson(study));
        }

        Reply Report(Account account, string id)
        {
            var study = Store.Studies.FirstOrDefault(s => s.ReportId.HasValue && s.ReportId.Value.ToString() == id && s.Owner == account && s.FilmBag != null);
            if (study == null) return Reply.Message(404, "No such result.");
            if (study.ReportLockedMessage != null) return Reply.Message(403, study.ReportLockedMessage);
            return Reply.Json(200, new { Id = study.ReportId.Value, AccessionNumber = study.Accession, study.PatientId, ReportBody = study.ReportBody, ReportDate = DateTimeOffset.UtcNow });
        }

        #endregion

        #region Images

        SeriesRecord FindSeries(Call c, out StudyRecord study)
        {
            study = Store.Studies.FirstOrDefault(s => s.Uid == c.Path[2]);
            return study == null ? null : study.Series.FirstOrDefault(r => r.Uid == c.Path[4]);
        }

        Reply Thumbnail(Call c)
        {
            StudyRecord study;
            var series = FindSeries(c, out study);
            if (series == null || series.Images.Count == 0) return Reply.Message(404, "No such series.");
            if (!Store.MaySee(study, c["token"], c["accessCode"])) return Reply.Message(403, "Access denied.");
            return Reply.Png(Png.Blank(series.Images[0].Width, series.Images[0].Height));
        }

        Reply Sops(Call c, Account account)
        {
            StudyRecord study;
            var series = FindSeries(c, out study);
            if (series == null) return Reply.Message(404, "No such series.");
            if (!Store.MaySee(study, c.Header("X-Access-Token"), c["accessCode"])) return Reply.Message(403, "Access denied.");
            return Reply.Json(200, series.Images.Select((i, n) => new { GUID = i.Guid, ClusterKey = 0, SopInstanceUid = i.Uid, InstanceNumber = (n + 1).ToString(), i.Frames }));
        }

        Reply Frame(Call c)
        {
            StudyRecord study;
            var series = FindSeries(c, out study);
            var image = series == null ? null : series.Images.FirstOrDefault(i => i.Uid == c.Path[6]);
            int frame;
            if (image == null || !int.TryParse(c.Path[8], out frame) || frame < 1 || frame > Math.Max(1, image.Frames)) return Reply.Message(404, "No such image.");
            if (!Store.MaySee(study, c["token"], c["accessCode"])) return Reply.Message(403, "Access denied.");
            return Reply.Png(Png.Blank(image.Width, image.Height));
        }

        #endregion

        #region Sharing and subscribing

        Reply Share(Account account, Call c)
        {
            var study = Store.Studies.FirstOrDefault(s => s.Guid.ToString() == c["id"] && s.Owner == account && s.FilmBag != null);
            if (study == null) return Reply.Message(404, "No such scan.");
            if (study.Locked) return Reply.Message(403, study.LockedReason);
            var code = new ShareCode { Code = Store.NewShareCode(), Study = study };
            int uses, days;
            int.TryParse(c["uses"], out uses);
            int.TryParse(c["days"], out days);
            DateTime from, to;
            switch (c["option"])
            {
                case "uses":
                    if (uses <= 0) return Reply.Message(400, "The number of uses must be above zero.");
                    code.MaxUses = uses;
                    break;
                case "days":
                    if (days <= 0) return Reply.Message(400, "The number of days must be above zero.");
                    code.ValidUntil = DateTime.UtcNow.AddDays(days);
                    break;
                case "other":
                    if (!DateTime.TryParseExact(c["dateFrom"], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out from)
                        || !DateTime.TryParseExact(c["dateTo"], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out to)
                        || from > to)
                    {
                        return Reply.Message(400, "The date range is not valid.");
                    }
                    code.From = from;
                    code.To = to;
                    break;
                default:
                    return Reply.Message(400, "Unknown share option.");
            }
            Store.ShareCodes.Add(code);
            return Reply.Text(200, code.Code);
        }

        Reply QuickShareSeries(Call c)
        {
            var code = Store.ShareCodes.FirstOrDefault(s => s.Code == c["accessCode"]);
            if (code == null || string.IsNullOrWhiteSpace(c["lastName"])) return Reply.Message(404, "This quick share code is not valid.");
            if (!code.InDate(DateTime.UtcNow)) return Reply.Message(403, "This quick share code has expired.");
            if (code.MaxUses > 0 && code.Opens >= code.MaxUses) return Reply.Message(403, "This quick share code has been used up.");
            code.Opens++;
            return Reply.Json(200, SeriesJson(code.Study));
        }

        FilmBagRecord BagFor(Account account, Organisation organisation)
        {
            var bag = Store.FilmBags.FirstOrDefault(b => b.Owner == account && b.Organisation == organisation);
            if (bag == null)
            {
                bag = new FilmBagRecord { Guid = Guid.NewGuid(), Name = organisation.Name + " Film Bag", Owner = account, Organisation = organisation };
                Store.FilmBags.Add(bag);
            }
            return bag;
        }

        Reply SubscribeStudy(Account account, string studyUid)
        {
            var study = Store.Studies.FirstOrDefault(s => s.Uid == studyUid && s.Owner == account && s.FilmBag == null);
            if (study == null) return Reply.Message(404, "This scan cannot be added.");
            study.FilmBag = BagFor(account, study.Organisation);
            return Reply.Json(200, new { });
        }

        Reply SubscribeByDetails(Account account, Call c)
        {
            var organisation = Store.Organisations.FirstOrDefault(o => string.Equals(o.Code, c["orgCode"], StringComparison.OrdinalIgnoreCase));
            if (organisation == null) return Reply.Message(404, "The organisation code is not known.");
            var study = Store.Studies.FirstOrDefault(s => s.Organisation == organisation && s.Owner == account && s.PatientId == c["patientId"]
                && s.Accession == c["accessionNumber"] && s.BirthDate == c["dateOfBirth"]);
            if (study == null) return Reply.Message(404, "No scan matches the details entered.");
            if (study.FilmBag != null) return Reply.Message(409, "This scan is already in your film bag.");
            study.FilmBag = BagFor(account, organisation);
            return Reply.Json(200, new { });
        }

        #endregion

        #region Web pages

        Reply Web(Call c)
        {
            if (c.Is("GET", "auth", "session-translate"))
            {
                var account = Store.ByAccessToken(c["token"]);
                if (account == null) return Reply.Redirect("/auth/signin");
                var session = Store.NewToken();
                sessions[session] = account;
                return new Reply { Status = 302, Location = c["redirectUrl"] ?? "/my/account/index", Cookie = "portal_session=" + session + "; Path=/" };
            }
            if (c.Is("GET", "auth", "signin")) return Reply.Page("Sign In", "<p>Please sign in to the portal.</p>");
            if (c.Path.Length == 1 && c.Path[0].StartsWith("am-"))
            {
                var account = Store.Accounts.FirstOrDefault(a => a.ActivationCode == c.Path[0]);
                if (account == null) return Reply.Page("Invalid activation link", "<p>This activation link is not valid.</p>");
                account.ActivationCode = null;
                account.EmailActivated = true;
                return Reply.Redirect("zedmfb://activated?access_token=" + Store.SignIn(account)[0].Token + "&optout=false");
            }
            Account user;
            var cookie = c.Request.Cookies["portal_session"];
            if (cookie == null || !sessions.TryGetValue(cookie.Value, out user)) return Reply.Redirect("/auth/signin");
            if (c.Is("GET", "my", "account", "index"))
            {
                return Reply.Page("My Account", string.Format("<p>{0} {1}</p><p>{2}</p>", WebUtility.HtmlEncode(user.FirstName), WebUtility.HtmlEncode(user.LastName), WebUtility.HtmlEncode(user.Email ?? user.Mobile)));
            }
            if (c.Is("GET", "my", "promotions"))
            {
                var offers = Store.Promotions.Where(p => p.FilmBag.Owner == user && p.OfferEnds > DateTime.UtcNow).ToList();
                var body = offers.Count == 0 ? "<p>You have no current offers.</p>" : string.Concat(offers.Select(p => string.Format("<p>{0} ({1}) until {2:dd MMM yyyy}</p>", WebUtility.HtmlEncode(p.Title), WebUtility.HtmlEncode(p.FilmBag.Name), p.OfferEnds)));
                return Reply.Page("Special Offers", body);
            }
            return Reply.Page("Page not found", "");
        }

        #endregion
    }
}

// Stand-in for the portal's data: the users, organisations, film bags, studies, reports,
// promotions, tokens, quick-share codes and device tokens the portal stand-in serves, held in
// memory and seeded from seed.json at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// One account of the portal.
    /// </summary>
    public class Account
    {
        public Guid Guid = Guid.NewGuid();
        public string Email;
        public string Mobile;
        public string Password;
        public string FirstName;
        public string LastName;
        public bool EmailActivated = true;
        public bool MobileActivated = true;
        public bool TemporaryPassword;
        public string ActivationCode;
        public string PendingEmail;
        public string SmsCode;
        public readonly List<string> DeviceTokens = new List<string>();
        public readonly List<string> Mail = new List<string>();
    }

    /// <summary>
    /// A token with the account it stands for and when it stops working.
    /// </summary>
    public class Grant
    {
        public string Token;
        public Account Account;
        public DateTime Expires;
    }

    public class Organisation
    {
        public Guid Guid;
        public string Name, Code, Description, Website;
    }

    public class FilmBagRecord
    {
        public Guid Guid;
        public string Name;
        public Account Owner;
        public Organisation Organisation;
    }

    public class Image
    {
        public Guid Guid = Guid.NewGuid();
        public string Uid;
        public int Frames, Width, Height;
    }

    public class SeriesRecord
    {
        public string Uid, Number, Description, Modality;
        public List<Image> Images = new List<Image>();
    }

    public class StudyRecord
    {
        public Guid Guid;
        public string Uid, Description, Date, Time, PatientsName, PatientId, BirthDate, Accession, Referrer, LockedReason;
        public bool Locked, Remote, Listed = true;
        public Account Owner;
        public Organisation Organisation;
        public FilmBagRecord FilmBag;
        public int? ReportId;
        public string ReportBody, ReportLockedMessage;
        public List<SeriesRecord> Series = new List<SeriesRecord>();
    }

    public class PromotionRecord
    {
        public int Id;
        public FilmBagRecord FilmBag;
        public string Code, Title;
        public DateTime CreatedAt, OfferEnds;
    }

    public class ShareCode
    {
        public string Code;
        public StudyRecord Study;
        public int MaxUses;
        public int Opens;
        public DateTime? ValidUntil;
        public DateTime? From, To;

        /// <summary>The code still lets its holder see the study, by its days or date range.</summary>
        public bool InDate(DateTime now)
        {
            if (ValidUntil.HasValue && now > ValidUntil.Value) return false;
            if (From.HasValue && now.Date < From.Value) return false;
            if (To.HasValue && now.Date > To.Value) return false;
            return true;
        }
    }

    /// <summary>
    /// Everything the portal knows, guarded by one lock.
    /// </summary>
    public class Store
    {
        public readonly object Sync = new object();
        public string ClientId;
        public int AccessTokenSeconds, RefreshTokenSeconds;
        public readonly List<Account> Accounts = new List<Account>();
        public readonly List<Organisation> Organisations = new List<Organisation>();
        public readonly List<FilmBagRecord> FilmBags = new List<FilmBagRecord>();
        public readonly List<StudyRecord> Studies = new List<StudyRecord>();
        public readonly List<PromotionRecord> Promotions = new List<PromotionRecord>();
        public readonly List<Grant> AccessTokens = new List<Grant>();
        public readonly List<Grant> RefreshTokens = new List<Grant>();
        public readonly Dictionary<string, Account> RequestTokens = new Dictionary<string, Account>();
        public readonly List<ShareCode> ShareCodes = new List<ShareCode>();
        readonly Random random = new Random();

        public static Store Load(string seedFile)
        {
            var seed = JObject.Parse(File.ReadAllText(seedFile));
            var store = new Store
            {
                ClientId = (string)seed["clientId"],
                AccessTokenSeconds = (int)seed["accessTokenSeconds"],
                RefreshTokenSeconds = (int)seed["refreshTokenSeconds"]
            };
            foreach (var o in seed["organisations"])
            {
                store.Organisations.Add(new Organisation { Guid = (Guid)o["guid"], Name = (string)o["name"], Code = (string)o["code"], Description = (string)o["description"], Website = (string)o["website"] });
            }
            foreach (var u in seed["users"])
            {
                var state = (string)u["state"];
                store.Accounts.Add(new Account
                {
                    Email = (string)u["email"],
                    Mobile = (string)u["mobile"],
                    Password = (string)u["password"],
                    FirstName = (string)u["firstName"],
                    LastName = (string)u["lastName"],
                    EmailActivated = state != "emailNotActivated" && state != "activationCode",
                    MobileActivated = state != "mobileNotActivated",
                    TemporaryPassword = state == "temporaryPassword",
                    ActivationCode = (string)u["activationCode"]
                });
            }
            foreach (var b in seed["filmBags"])
            {
                store.FilmBags.Add(new FilmBagRecord { Guid = (Guid)b["guid"], Name = (string)b["name"], Owner = store.FindUser((string)b["owner"]), Organisation = store.Organisations.First(o => o.Code == (string)b["organisation"]) });
            }
            foreach (var s in seed["studies"])
            {
                var bag = s["filmBag"] == null ? null : store.FilmBags.First(b => b.Guid == (Guid)s["filmBag"]);
                var study = new StudyRecord
                {
                    Guid = (Guid)s["guid"],
                    Uid = (string)s["uid"],
                    Description = (string)s["description"],
                    Date = (string)s["date"],
                    Time = (string)s["time"],
                    PatientsName = (string)s["patientsName"],
                    PatientId = (string)s["patientId"],
                    BirthDate = (string)s["birthDate"],
                    Accession = (string)s["accession"],
                    Referrer = (string)s["referrer"],
                    Locked = (bool?)s["locked"] ?? false,
                    LockedReason = (string)s["lockedReason"],
                    Remote = (bool?)s["remote"] ?? false,
                    Listed = (bool?)s["listed"] ?? true,
                    FilmBag = bag,
                    Owner = bag != null ? bag.Owner : store.FindUser((string)s["owner"]),
                    Organisation = bag != null ? bag.Organisation : store.Organisations.First(o => o.Code == (string)s["organisation"])
                };
                if (s["report"] != null)
                {
                    study.ReportId = (int)s["report"]["id"];
                    study.ReportBody = (string)s["report"]["body"];
                    study.ReportLockedMessage = (bool?)s["report"]["locked"] == true ? (string)s["report"]["lockedMessage"] : null;
                }
                foreach (var r in s["series"])
                {
                    var series = new SeriesRecord { Uid = (string)r["uid"], Number = (string)r["number"], Description = (string)r["description"], Modality = (string)r["modality"] };
                    foreach (var i in r["images"])
                    {
                        series.Images.Add(new Image { Uid = (string)i["uid"], Frames = (int)i["frames"], Width = (int)i["width"], Height = (int)i["height"] });
                    }
                    study.Series.Add(series);
                }
                store.Studies.Add(study);
            }
            foreach (var p in seed["promotions"])
            {
                store.Promotions.Add(new PromotionRecord
                {
                    Id = (int)p["id"],
                    FilmBag = store.FilmBags.First(b => b.Guid == (Guid)p["filmBag"]),
                    Code = (string)p["code"],
                    Title = (string)p["title"],
                    CreatedAt = DateTime.UtcNow,
                    OfferEnds = DateTime.UtcNow.AddDays((double)p["offerEndsInDays"])
                });
            }
            return store;
        }

        /// <summary>The account signed in with this email or mobile number.</summary>
        public Account FindUser(string username)
        {
            if (string.IsNullOrWhiteSpace(username)) return null;
            var mobile = NormaliseMobile(username);
            return Accounts.FirstOrDefault(a => string.Equals(a.Email, username.Trim(), StringComparison.OrdinalIgnoreCase)
                || (a.Mobile != null && mobile.Length > 1 && NormaliseMobile(a.Mobile) == mobile));
        }

        public static string NormaliseMobile(string mobile)
        {
            return new string((mobile ?? string.Empty).Where(c => char.IsDigit(c) || c == '+').ToArray());
        }

        public string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        public string NewDigits(int count)
        {
            return string.Concat(Enumerable.Range(0, count).Select(i => random.Next(10).ToString()));
        }

        public string NewShareCode()
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            string code;
            do
            {
                code = new string(Enumerable.Range(0, 8).Select(i => letters[random.Next(letters.Length)]).ToArray());
            }
            while (ShareCodes.Any(c => c.Code == code));
            return code;
        }

        /// <summary>Grants a new access token and refresh token to an account.</summary>
        public Grant[] SignIn(Account account)
        {
            var access = new Grant { Token = NewToken(), Account = account, Expires = DateTime.UtcNow.AddSeconds(AccessTokenSeconds) };
            var refresh = new Grant { Token = NewToken(), Account = account, Expires = DateTime.UtcNow.AddSeconds(RefreshTokenSeconds) };
            AccessTokens.Add(access);
            RefreshTokens.Add(refresh);
            return new[] { access, refresh };
        }

        /// <summary>The account an unexpired access token stands for, or null.</summary>
        public Account ByAccessToken(string token)
        {
            var grant = AccessTokens.FirstOrDefault(g => g.Token == token);
            return grant != null && grant.Expires > DateTime.UtcNow ? grant.Account : null;
        }

        /// <summary>Whether the token's owner or a live quick-share code may see the study.</summary>
        public bool MaySee(StudyRecord study, string token, string accessCode)
        {
            var account = ByAccessToken(token);
            if (account != null && study.FilmBag != null && study.Owner == account) return true;
            var share = ShareCodes.FirstOrDefault(c => c.Code == accessCode);
            return share != null && share.Study == study && share.Opens > 0 && share.InDate(DateTime.UtcNow);
        }
    }
}

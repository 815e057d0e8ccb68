/*
 * Checks the model library's pure conversions without starting the app. The conversions covered
 * are Unix time, clearing tokens, DICOM date and time fields on Study, and country phone codes
 * read through XmlSerializer.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using LanveBex.Library.Model;
using Xunit;

namespace LanveBex.Tests
{
    /// <summary>
    /// The model library's conversions and parsing.
    /// </summary>
    public class ModelTests
    {
        [Fact]
        public void ToUnixTimeCountsSecondsFromTheEpochInUtcAndRounds()
        {
            // 1970-01-02 00:00 UTC is exactly one day, 86400 seconds, after the epoch.
            Assert.Equal(86400, LanveBex.Library.Program.ToUnixTime(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc)));
            var local = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Local);
            // A local time must give the same count as its UTC equivalent, so ToUnixTime converts
            // before counting rather than reading the clock fields as UTC.
            Assert.Equal(LanveBex.Library.Program.ToUnixTime(local.ToUniversalTime()), LanveBex.Library.Program.ToUnixTime(local));
            // 1.6 seconds past the epoch yields 2, not 1, so the count is rounded rather than
            // truncated.
            Assert.Equal(2, LanveBex.Library.Program.ToUnixTime(new DateTime(1970, 1, 1, 0, 0, 1, 600, DateTimeKind.Utc)));
        }

        [Fact]
        public void ClearTokensKeepsTheDeviceTokens()
        {
            LanveBex.Library.Program.CurrentUser = new User();
            LanveBex.Library.Program.OAuth2 = new OAuth2Response();
            LanveBex.Library.Program.DeviceToken = "new";
            LanveBex.Library.Program.OldDeviceToken = "old";

            // The fields are set first so the asserts can tell cleared values from ones that were
            // never set.
            LanveBex.Library.Program.ClearTokens();

            Assert.Null(LanveBex.Library.Program.CurrentUser);
            Assert.Null(LanveBex.Library.Program.OAuth2);
            Assert.Equal("new", LanveBex.Library.Program.DeviceToken);
            Assert.Equal("old", LanveBex.Library.Program.OldDeviceToken);
        }

        [Fact]
        public void StudyDatesParseOnlyExactDicomValues()
        {
            // StudyTime carries fractional seconds, and the expected 14:30:15 shows they are
            // dropped from TimeOfDay.
            var study = new Study { StudyDate = "20260312", StudyTime = "143015.123", PatientsBirthDate = "19850312" };
            Assert.Equal(new DateTime(2026, 3, 12), study.StudyDateAsDatetime);
            Assert.Equal(new TimeSpan(14, 30, 15), study.StudyTimeAsDateTime.TimeOfDay);
            Assert.Equal(new DateTime(1985, 3, 12), study.PatientsBirthDateAsDateTime);

            // Dashed dates and a four-digit time are refused rather than read loosely; an empty
            // birth date gives null, not MinValue.
            var bad = new Study { StudyDate = "2026-03-12", StudyTime = "1430", PatientsBirthDate = "" };
            Assert.Equal(DateTime.MinValue, bad.StudyDateAsDatetime);
            Assert.Equal(DateTime.MinValue, bad.StudyTimeAsDateTime);
            Assert.Null(bad.PatientsBirthDateAsDateTime);
        }

        [Fact]
        public void CountryPhoneCodesReadFromXml()
        {
            // Element names map to Name, Code and PhoneCode, and array order follows document
            // order.
            var xml = "<countries><country><name>Australia</name><code>AU</code><phoneCode>61</phoneCode></country><country><name>France</name><code>FR</code><phoneCode>33</phoneCode></country></countries>";
            var codes = (CountryPhoneCodes)new XmlSerializer(typeof(CountryPhoneCodes)).Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Equal(2, codes.PhoneCode.Length);
            Assert.Equal("France", codes.PhoneCode[1].Name);
            Assert.Equal("AU", codes.PhoneCode[0].Code);
            Assert.Equal("61", codes.PhoneCode[0].PhoneCode);
        }
    }
}

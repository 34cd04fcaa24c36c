/*
 * Unit tests pinning the contract types: the four-part Version where -1 marks an absent part, how
 * DeviceFilter matches a DeviceInfo, how FullDeviceInfo builds its display name and version, and
 * how LocalizedDescriptionAttribute finds its texts. Each test builds its values inline and checks
 * results and thrown exceptions; only the localization test changes thread state, and it restores
 * the UI culture in a finally block.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using BelneVel.Contracts;
using BelneVel.Contracts.DeviceInfo;
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.Contracts.Discovery;
using BelneVel.Contracts.Properties;
using BelneVel.CoreUtil.Attributes;
using Xunit;
using Version = BelneVel.Contracts.Version;

namespace BelneVel.Tests
{
    public class VersionTests
    {
        [Fact]
        public void ParseReadsTwoToFourParts()
        {
            var v = Version.Parse("1.2");
            Assert.Equal(new[] { 1, 2, -1, -1 }, new[] { v.Major, v.Minor, v.Build, v.Revision });
            v = Version.Parse("1.2.3.4");
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { v.Major, v.Minor, v.Build, v.Revision });
            // An empty string parses to 0.0, while the single part "1" is out of range like five
            // parts.
            Assert.Equal("0.0", Version.Parse(string.Empty).ToString());
            Assert.Throws<ArgumentOutOfRangeException>(() => Version.Parse("1"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Version.Parse("1.2.3.4.5"));
            // A non-numeric part gives FormatException, distinct from the wrong-count
            // ArgumentOutOfRangeException above.
            Assert.Throws<FormatException>(() => Version.Parse("1.x"));
            Assert.Throws<ArgumentNullException>(() => Version.Parse(null));
        }

        [Fact]
        public void ExtendedParseTakesPrefixAppendixAndExternalRevision()
        {
            // The leading V is dropped and the text after the space comes back as the appendix.
            var v = Version.ExtendedParse("V2.0.1 Alpha", out var appendix);
            Assert.Equal("2.0.1", v.ToString());
            Assert.Equal("Alpha", appendix);

            Assert.Equal("2.0.1.7", Version.ExtendedParse("2.0.1", "7", out appendix).ToString());
            Assert.Null(appendix);
            Assert.Equal("2.0.1.3", Version.ExtendedParse("2.0.1.3", "7", out _).ToString());
            Assert.Equal("2.0.1", Version.ExtendedParse("2.0.1", "x", out _).ToString());

            // Text holding no version yields 0.0 and a null appendix instead of throwing.
            v = Version.ExtendedParse("no version", out appendix);
            Assert.Equal("0.0", v.ToString());
            Assert.Null(appendix);
            Assert.Throws<ArgumentNullException>(() => Version.ExtendedParse(null, out appendix));
        }

        [Fact]
        public void ToStringWritesOnlyThePresentParts()
        {
            var v = new Version(1, 2, 3, -1);
            Assert.Equal("1.2.3", v.ToString());
            // ToString(n) writes the first n parts; asking for a part that is -1 or for more than
            // four throws, so 1.2.3 allows 0 to 3.
            Assert.Equal(string.Empty, v.ToString(0));
            Assert.Equal("1", v.ToString(1));
            Assert.Equal("1.2", v.ToString(2));
            Assert.Equal("1.2.3", v.ToString(3));
            Assert.Throws<ArgumentException>(() => v.ToString(4));
            Assert.Throws<ArgumentException>(() => new Version(1, 2, -1, -1).ToString(3));
            Assert.Throws<ArgumentException>(() => new Version(1, 2, 3, 4).ToString(5));
        }

        [Fact]
        public void EqualityComparesAllFourParts()
        {
            Assert.True(new Version(1, 2, 3, -1) == Version.Parse("1.2.3"));
            Assert.False(new Version(1, 2, 3, -1) == Version.Parse("1.2.3.0"));
            Assert.True(new Version(1, 2, -1, -1) != Version.Parse("1.2.0"));
            // The operators accept null on either side, and Equals with a string is false even
            // when the text matches.
            Assert.False(new Version(1, 2, -1, -1) == null);
            Assert.True((Version)null == null);
            Assert.True(new Version(1, 2, -1, -1).Equals((object)Version.Parse("1.2")));
            Assert.False(new Version(1, 2, -1, -1).Equals("1.2"));
        }

        [Fact]
        public void ToSystemVersionDropsAbsentParts()
        {
            Assert.Equal(new System.Version(1, 2), Version.Parse("1.2").ToSystemVersion());
            Assert.Equal(new System.Version(1, 2, 3), Version.Parse("1.2.3").ToSystemVersion());
            Assert.Equal(new System.Version(1, 2, 3, 4), Version.Parse("1.2.3.4").ToSystemVersion());
            // A two-part version ignores the external revision 7 and gives back System.Version
            // 2.0.
            Assert.Equal(new System.Version(2, 0), Version.ExtendedParse("2.0", "7", out _).ToSystemVersion());
            Assert.Throws<ArgumentNullException>(() => Version.ToSystemVersion(null));
        }
    }

    public class DeviceFilterTests
    {
        /// <summary>
        /// One random project id shared by the class, so a filter built from it matches Device()
        /// and a fresh Guid does not.
        /// </summary>
        private static readonly Guid Project = Guid.NewGuid();

        private static DeviceInfo Device()
        {
            // Project version 1.2 with build and revision absent, which the version filter tests
            // compare against.
            return new DeviceInfo("Robot1", "Cell1", Project, string.Empty) { CurrentProjectVersion = new Version(1, 2, -1, -1) };
        }

        [Fact]
        public void EachSetCriterionMustMatchIgnoringCase()
        {
            // Text criteria ignore case: "CELL1" matches Cell1, "robot1" matches Robot1, and the
            // upper-cased project Guid string matches too.
            Assert.True(DeviceFilter.All.Match(Device()));
            Assert.True(new DeviceFilter("CELL1").Match(Device()));
            Assert.False(new DeviceFilter("Cell2").Match(Device()));
            Assert.True(new DeviceFilter(new DeviceInfo("robot1")).Match(Device()));
            Assert.False(new DeviceFilter(new DeviceInfo("Robot2")).Match(Device()));
            Assert.True(new DeviceFilter(null, null, Project.ToString().ToUpperInvariant(), null).Match(Device()));
            Assert.False(new DeviceFilter(null, null, Guid.NewGuid().ToString(), null).Match(Device()));
            // Even the All filter rejects a null device with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => DeviceFilter.All.Match(null));
        }

        [Fact]
        public void ProjectVersionMustBeEqual()
        {
            Assert.True(new DeviceFilter(new ProjectInfo(Project, new Version(1, 2, -1, -1))).Match(Device()));
            Assert.False(new DeviceFilter(new ProjectInfo(Project, new Version(1, 3, -1, -1))).Match(Device()));
            // A device whose CurrentProjectVersion is never set fails a filter that names a
            // version, though its project id matches.
            Assert.False(new DeviceFilter(new ProjectInfo(Project, new Version(1, 2, -1, -1))).Match(new DeviceInfo("Robot1", "Cell1", Project, string.Empty)));
        }
    }

    public class FullDeviceInfoTests
    {
        [Fact]
        public void DisplayNameTakesNameThenHostThenNonGuidIdAndAppendsTheAddress()
        {
            // Name comes first, with the base address appended in parentheses when there is one.
            Assert.Equal("Robot (169.254.60.2)", new FullDeviceInfo("id") { Name = "Robot", HostName = "host", BaseAddress = "169.254.60.2" }.GetDisplayName());
            // A Name of "0" is skipped, falling back to the host name.
            Assert.Equal("host", new FullDeviceInfo("id") { Name = "0", HostName = "host" }.GetDisplayName());
            Assert.Equal("id", new FullDeviceInfo("id").GetDisplayName());
            // An id that is a Guid is never shown: the address alone remains, and without an
            // address the result is empty.
            Assert.Equal("169.254.60.2", new FullDeviceInfo(Guid.NewGuid().ToString()) { BaseAddress = "169.254.60.2" }.GetDisplayName());
            Assert.Equal(string.Empty, new FullDeviceInfo(Guid.NewGuid().ToString()).GetDisplayName());
        }

        [Fact]
        public void GetVersionDropsThePrefixAndDefaultsToZero()
        {
            Assert.Equal(new System.Version(2, 0, 1), new FullDeviceInfo { Version = "v2.0.1" }.GetVersion());
            Assert.Equal(new System.Version(0, 0, 0, 0), new FullDeviceInfo().GetVersion());
            Assert.Throws<ArgumentException>(() => new FullDeviceInfo { Version = "2" }.GetVersion());
        }

        [Fact]
        public void CloneCopiesTheFirmwareType()
        {
            // Clone returns object, hence the cast; the kept FirmwareType shows the copy reaches
            // that property.
            var clone = (FullDeviceInfo)new FullDeviceInfo("id") { FirmwareType = "KRC" }.Clone();
            Assert.Equal("KRC", clone.FirmwareType);
        }
    }

    public class LocalizedDescriptionTests
    {
        private static LocalizedDescriptionAttribute Of(DependencyType type)
        {
            // Finds the attribute on the enum member by looking the field up under the member's
            // name.
            return typeof(DependencyType).GetField(type.ToString()).GetCustomAttribute<LocalizedDescriptionAttribute>();
        }

        [Fact]
        public void DependencyTypesAreDescribedFromTheResources()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            // The UI culture is switched to check the texts given under de-DE; the finally block
            // restores it so later tests on this thread see the old culture.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                Assert.Equal("Application", Of(DependencyType.Application).Description);
                Assert.Equal("Option", Of(DependencyType.Option).Description);
                Assert.Equal("One of the options", Of(DependencyType.EitherOptions).DetailedDescription);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void MissingKeysShowInBrackets()
        {
            // A key absent from the resources shows as the key in double brackets.
            Assert.Equal("[[Missing]]", new LocalizedDescriptionAttribute("Missing", typeof(Resources)).Description);
            Assert.Equal("[[MissingLong]]", new LocalizedDescriptionAttribute("Missing", "MissingLong", typeof(Resources)).DetailedDescription);
            // A missing detailed key falls back to the short text when that exists, as Option does
            // here; otherwise the detailed key shows in brackets, and with only one key given the
            // detailed text is [[Unknown]].
            Assert.Equal("Option", new LocalizedDescriptionAttribute("Option", "MissingLong", typeof(Resources)).DetailedDescription);
            Assert.Equal("[[Unknown]]", new LocalizedDescriptionAttribute("Missing", typeof(Resources)).DetailedDescription);
        }
    }
}

// Stand-in for the .NET Framework's sysglobl.dll (System.Globalization.CultureAndRegionInfoBuilder),
// which Mono does not ship. It holds only the members that SkodaResourceManager.RegisterCulture
// calls. Mono has no way to add a culture to the system, so Register refuses, as Windows does
// for a user without administrative rights; RegisterCulture logs that and goes on.
namespace System.Globalization
{
    [Flags]
    public enum CultureAndRegionModifiers
    {
        None = 0,
        Neutral = 1,
        Replacement = 2
    }

    public sealed class CultureAndRegionInfoBuilder
    {
        private readonly string cultureName;
        private CultureInfo cultureData;
        private RegionInfo regionData;

        public CultureAndRegionInfoBuilder(string cultureName, CultureAndRegionModifiers flags)
        {
            this.cultureName = cultureName;
        }

        public void LoadDataFromCultureInfo(CultureInfo culture)
        {
            cultureData = culture;
        }

        public void LoadDataFromRegionInfo(RegionInfo region)
        {
            regionData = region;
        }

        public void Register()
        {
            throw new UnauthorizedAccessException(string.Format(
                "The culture {0} ({1}, {2}) cannot be registered: this runtime has no custom cultures.",
                cultureName,
                cultureData == null ? "no culture data" : cultureData.Name,
                regionData == null ? "no region data" : regionData.Name));
        }
    }
}

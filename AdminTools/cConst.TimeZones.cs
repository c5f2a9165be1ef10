/*
 * Declares the time zone choices as an enumeration nested in the shared constants class, listed in
 * the order of the GMT offsets in their names, from minus twelve to plus twelve.
 */
namespace AdminTools
{
    public partial class cConst
    {
        //-------------------------------------------------------------
        // 共通定数
        //-------------------------------------------------------------

        public enum eTimeZones
        {
            /// <summary>
            /// No explicit values are given, so this entry is 0 and each later one adds 1, up to 24
            /// for the last zone. TIMEZONE_N then equals 25, the count of zones before it.
            /// Inserting or reordering entries changes the numeric value of every later entry.
            /// </summary>
            GMT_M12_CHANGE_DATE_MERIDIAN
            , GMT_M11_SAMOA
            , GMT_M10_HAWAII
            , GMT_M09_ALASKA
            , GMT_M08_PACIFIC_STANDARD_TIME
            , GMT_M07_MOUNTAIN_TIME
            , GMT_M06_CDT
            , GMT_M05_EST
            , GMT_M04_ATLANTIC_TIME
            , GMT_M03_BRASILIA
            , GMT_M02_OSCAR
            , GMT_M01_AZORES
            , GMT_LONDON
            , GMT_P01_CET
            , GMT_P02_WET
            , GMT_P03_MINSK
            , GMT_P04_MOSKOW
            , GMT_P05_TASHKENT
            , GMT_P06_EKATERINBURG
            , GMT_P07_OMSK
            , GMT_P08_KRASNOYARSK
            , GMT_P09_IRKUTSK
            , GMT_P10_YAKUTSK
            , GMT_P11_VLADIVOSTOK
            , GMT_P12_MAGADAN
            , TIMEZONE_N
        }
    }
}

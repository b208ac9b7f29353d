namespace ValbeNia.Defines
{
    /// <summary>
    /// This is a combination structure of Time_t and Date_t
    /// </summary>
    public struct DateTime_t
    {
        public Time_t Time;
        public Date_t Date;

        public override string ToString()
        {
            return $"{Date.ToString()}, {Time.ToString()}";
        }
    }

    /// <summary>
    /// Representing a standard german date format.
    /// </summary>
    public struct Date_t
    {
        public byte day;
        public byte month;
        public byte year;
        public override string ToString()
        {
            // An empty string is returned unless day is 1 to 31. The year is stored as an offset
            // from 2000, so year 24 shows as "2024".
            return (day >= 1 && day <= 31) ? day.ToString("00") + "." + month.ToString("00") + "." + (year + 2000).ToString("0000") : "";
        }

        /// <summary>
        /// Converts the date time to short fromat.
        /// </summary>
        /// <returns>The date time to short fromat.</returns>
        public string ToShortString()
        {
            // Two-digit year form of ToString with the same day check, for example 05.03.24.
            return (day >= 1 && day <= 31) ? day.ToString("00") + "." + month.ToString("00") + "." + year.ToString("00") : "";
        }
    }

    /// <summary>
    /// Representing a standard time format.
    /// </summary>
    public struct Time_t
    {
        public byte second;
        public byte minute;
        public byte hour;

        public override string ToString()
        {
            // hour >= 0 is always true for a byte; only values above 23 give an empty string.
            return (hour >= 0 && hour <= 23) ? hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00") : "";
        }
    }
}

/*
 * Holds a date and a raw period, and shows the period as a localized month name followed by the
 * year.
 */
using System.Globalization;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Models
{
    internal class DetalizationItem
    {
        private string _period;


        public string Date { get; set; }

        public string Period
        {
            // For example, "202403" gives month 03 and year 2024, which shows as "March 2024" in
            // an English culture.
            get { return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(System.Convert.ToInt32(_period.Substring(4, 2))) +" "+ _period.Substring(0,4); }
            set { _period = value; }
        }
    }
}

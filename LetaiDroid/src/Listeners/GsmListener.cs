/*
 * Relays cell-location changes from Android telephony to subscribers as the GSM cell id and
 * location area code.
 */
using Android.Telephony;
using Android.Telephony.Gsm;

namespace Letai.Droid.Listeners
{
    public class GsmListener : PhoneStateListener
    {
        public delegate void CellLocationChangedDelegate(int cid, int lac);

        public event CellLocationChangedDelegate CellLocationChanged;
        
        public override void OnCellLocationChanged(CellLocation location)
        {

            GsmCellLocation gsmLocation = (GsmCellLocation)location;
            // Skips the call when there are no subscribers, since invoking a null event throws.
            if (CellLocationChanged != null)
            {
                CellLocationChanged(gsmLocation.Cid, gsmLocation.Lac);
            }
        }
    }
}

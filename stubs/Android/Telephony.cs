// Stand-in for the Android OS (Android.Telephony, .Telephony.Gsm): the phone's radio reports the GSM
// cell it is in, taken from LETAI_GSM_CELL ("cid,lac"); without that setting it reports none.
using System;

namespace Android.Telephony
{
    [Flags]
    public enum PhoneStateListenerFlags
    {
        None = 0,
        CellLocation = 16
    }

    public abstract class CellLocation
    {
    }

    public abstract class PhoneStateListener
    {
        public virtual void OnCellLocationChanged(CellLocation location) { }
    }

    public class TelephonyManager
    {
        public void Listen(PhoneStateListener listener, PhoneStateListenerFlags events)
        {
            var cell = Environment.GetEnvironmentVariable("LETAI_GSM_CELL")?.Split(',');
            if (events.HasFlag(PhoneStateListenerFlags.CellLocation) && cell?.Length == 2)
                listener.OnCellLocationChanged(new Gsm.GsmCellLocation(int.Parse(cell[0]), int.Parse(cell[1])));
        }
    }
}

namespace Android.Telephony.Gsm
{
    public class GsmCellLocation : CellLocation
    {
        public GsmCellLocation(int cid, int lac)
        {
            Cid = cid;
            Lac = lac;
        }

        public int Cid { get; }
        public int Lac { get; }
    }
}

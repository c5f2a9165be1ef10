/*
 * Holds shared static fields that any caller can read or overwrite; Time starts at 300 and Request
 * at 0.
 */
namespace aboutDialog
{
    public class Service 
    {
        public static int result = 0;
        public static ushort Time = 300;
        public static ushort Request = 0;

        public static void SetTime(ushort time)
        {
            Time = time;
        }

        public static void SetRequest(ushort request)
        {
            Request = request;
        }

    }
}

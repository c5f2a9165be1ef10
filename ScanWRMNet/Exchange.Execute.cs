using System;
using System.Runtime.InteropServices;

namespace ScanWRMNet
{
    internal abstract partial class Exchange
    {
        /// <summary>
        /// Запрос GetSendData модулю и приём ответа: первые байты - не дольше Time мс, весь ответ (IsAllResive) - не дольше
        /// WaitAfterResive мс; без ответа запрос повторяется, всего Request раз. Ответ разбирается в SN и MeterType
        /// </summary>
        protected void Execute()
        {
            // The request is built once and resent unchanged on every retry.
            byte[] data = this.GetSendData();
            int repeat = 0;
            while (repeat < Request && !IsStop)
            {
                // Leftovers from a previous attempt are discarded so that each attempt is parsed
                // on its own.
                receiveBytes.Clear();
                this.comm.Send(data);
                DateTime start = DateTime.Now;
                int wait = Time;
                while (!IsStop)
                {
                    // The first read waits up to Time ms from sending. After that, the deadline is
                    // WaitAfterResive ms from the first bytes. Math.Max turns an expired deadline
                    // into a zero wait instead of a negative one.
                    byte[] part = this.comm.Receive(Math.Max(wait - (int)(DateTime.Now - start).TotalMilliseconds, 0));
                    if (part.Length == 0)
                    {
                        // An empty read means the deadline passed with nothing new, so waiting
                        // stops and the attempt is judged on what arrived.
                        break;
                    }
                    receiveBytes.AddRange(part);
                    if (this.IsAllResive())
                    {
                        break;
                    }
                    // start is reset only when this part was the first one received. Later parts
                    // do not extend the deadline.
                    if (receiveBytes.Count == part.Length) start = DateTime.Now;
                    wait = WaitAfterResive;
                }
                // ParseAnswer runs only after IsAllResive confirms a complete frame, which the
                // frame offsets it reads depend on.
                if (this.IsAllResive() && receiveBytes.Count > 0 && this.ParseAnswer())
                {
                    break;
                }
                repeat++;
            }
            // A stop request leaves IsEndExch false even though the loop has ended.
            IsEndExch = !IsStop;
        }

        //разбор ответа в receiveBytes: true - заводской номер и тип счётчика получены
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool ParseAnswer()
        {
            return false;
        }
    }
}

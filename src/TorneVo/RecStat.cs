using System;

namespace TorneVo
{
    /// <summary>
    /// Pulls status messages framed as "{...}" out of the serial stream and raises EventReceivedMes
    /// with the text inside the braces.
    /// </summary>
    class RecStat
    {

        public static event EventHandler<RecEventArgs> EventReceivedMes;
        public static byte[] rbuf1 = new byte[4096];
        public static int rcnt1;

        public static byte[] rbuf2 = new byte[4096];
        public static int rcnt2;
        private static bool isFormStatus;

        public static string StrStat;

        private static int pStart;
        private static int pEnd;

        private static bool startMes;
        private static bool endMes;

        protected static void OnReceivedMes(RecEventArgs e)
        {
            if(EventReceivedMes != null)
            {
                EventReceivedMes(null,e);
            }
        }


        public static void Init()
        {
           rcnt1 = 0;
            StrStat = "";
            isFormStatus = false;
            startMes = false;
            endMes = false;
        }

        /// <summary>
        /// Resets the assembly state and clears conn.WaitAnswer when the status view opens.
        /// </summary>
        public static void SetFormStatusEnable()
        {
            rcnt1 = 0;
            rcnt2 = 0;
            pStart = -1;
            pEnd = -1;
            StrStat = "";
            startMes = false;
            endMes = false;
            isFormStatus = true;

            conn.WaitAnswer = 0;
        }

        public static void ClrFormStatusEnable()
        {
            isFormStatus = false;
        }

        public static bool IsFormStatusEnable()
        {
            if (isFormStatus)
            {
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Adds the bytes to rbuf1 (up to 4096; extra bytes are dropped). If no frame is open and
        /// no '{' came in this chunk, the buffer is discarded. A frame can therefore span several
        /// reads only after its '{' has arrived; rbuf1 keeps only the bytes after the last
        /// reported frame.
        /// </summary>
        public static void Rec(byte[] buf, int len)
        {
            int i;
            bool b = false;
            
            for (i = 0; i < len; i++)
            {
                if (rcnt1 < 4096)
                {
                    byte v = buf[i];
                    if(v == '{')
                    {
                        b = true;
                    }
                    rbuf1[rcnt1] = v;
                    rcnt1++;
                }
            }

            if(startMes || b)
            {
                recMes(rbuf1, rcnt1);
            }
            else
            {
                rcnt1 = 0;
            }
        }

        /// <summary>
        /// Scans the buffer; each '{' restarts the text. The text collected before the first '}'
        /// that follows is emitted, the frame's bytes are dropped from the buffer and the rest is
        /// scanned again, so a frame is reported once.
        /// </summary>
        private static void recMes(byte[] buf, int len)
        {


            int i;
            startMes = false;
            pStart = -1;

            for (i = 0; i < len; i++)
            {
                byte v = buf[i];
                if (v == '{')
                {
                    startMes = true;
                    rcnt2 = 0;
                    pStart = i;
                }
                else if (v == '}')
                {
                    if (startMes == true)
                    {
                        endMes = true;
                        pEnd = i;
                        break;
                    }
                   
                }
                else
                {
                    if (startMes)
                    {
                        // A body longer than 2000 bytes abandons the frame.
                        if (rcnt2 < 2000)
                        {
                            rbuf2[rcnt2] = v;
                            rcnt2++;
                        }
                        else
                        {
                            startMes = false;
                        }
                    }
                }
            }

            // Empty bodies raise no event. After a frame the flags are cleared and only the bytes
            // after it stay in rbuf1.
            if (startMes && endMes && (pStart != -1) && (pEnd != -1))
            {
                string s;
                s = Str.ByteToStr(rbuf2, rcnt2);
                {
                    if (s != null)
                    {
                        if (s != "")
                        {

                            OnReceivedMes(new RecEventArgs { StrRec = s });

                        }
                    }
                }
                rcnt1 = len - (pEnd + 1);
                Array.Copy(buf, pEnd + 1, buf, 0, rcnt1);
                pStart = -1;
                pEnd = -1;
                startMes = false;
                endMes = false;
                recMes(buf, rcnt1);
            }
        }
    }

    public class RecEventArgs : EventArgs
    {
        public string StrRec
        {
            get;
            set;
        }

        public RecEventArgs() { }

    }
}

/*
 * Keeps the serial-link state shared by the program in static members and checks device answers. A
 * caller starts a wait with WaitAns, which clears ans and AnswerCnt and sets stage_connect.
 * Incoming chunks go through RecAnswerProg into AnswerBuf. RecAnswer then reads them according to
 * the stage, setting ans, strVers, strDeviceFact or stm_buf.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;


namespace TorneVo
{
    static class conn
    {
		public  static byte[] AnswerBuf = new byte[4096];
		public  static byte[] rbuf = new byte[1024];
		public  static int AnswerCnt { get; set; }       // bytes that received from the port.
        public static  int WaitAnswer { get; set; }      // flag - received byte
		public  static int ans { get; set; }             // ans=1 target answers OK. ans=2 target answers ERROR.
        public static  int result { get; set; }          // used in secondary functions. If result==0 - writing is successful 
        public static  int logger_on { get; set; }       // flag - logging enable
        public static  int programming_on { get; set; }  // flag - programming is running
        /// <summary>
        /// When nonzero, CheckDevice.CheckDevAndFile accepts any firmware file without comparing
        /// names.
        /// </summary>
        public static int dg2010 { get; set; }
        public static int typeDev { get; set; }
        public static int baud_before_2010 { get; set; }
        public static FileStream fs_prg;
        public static int TryCountConnect { get; set; }  // how many times device tried to open port
        public static int num_block;        // program block number
        public static int numbyte_in_packet;
        public static int stage_connect { get; set; }
        /// <summary>
        /// Set from a 36-byte answer in stage 2; CheckDevice compares its first 14 characters with
        /// strNameDevice.
        /// </summary>
        public static string strDeviceFact;
        public static string strNameDevice;
        /// <summary>
        /// Set from a 21- or 22-byte answer starting with 'd' in stage 4.
        /// </summary>
        public static string strVers;
        public static string str_id;
        public static string str_prog;      // String that creates from file
        public static string str_prog_r;    // temp string
        public static int number_step;      // number step of programming
        public static int port_usb { get; set; }         // device is connect to USB-port
        public static int UsbPortOpened { get; set; }    // flag - port is opened
        public static int UsbSilicon { get; set; }
        public static int debfile { get; set; }
        public static int portusb_closed { get; set; }
        public static int waitcnt { get; set; }
        public static int stage_vers { get; set; }
        public static int msg { get; set; }
        public static string str_stm;
        public static int stm_len;
        /// <summary>
        /// Stages above 20 copy the raw answer here and store its length in stm_len.
        /// </summary>
        public static byte[] stm_buf = new byte[4096];
        public static byte stm_erase;
        public static byte stm_pid;
        public static int set { get; set; }
        public static int f8500full { get; set; }
        public static int stm_rec;
        public static bool send_ack { get; set; }
        public static int ok_cnt;
        public static bool isHex8;
        public static int fileTsk;

        public static int kamOneFoto;
        public static int kamFoto;

        private static bool isFormStatus;



        /// <summary>
        /// Resets the connection flags; AnswerBuf and AnswerCnt are left as they are, and WaitAns
        /// resets the count.
        /// </summary>
        public static void Init() {
            WaitAnswer = 0;
            stage_connect = 0;
            programming_on = 0;
            logger_on = 0;
            UsbPortOpened = 0;
            set = 0;
            f8500full = 0;
            send_ack = false;
            UsbSilicon = 0;
            str_prog_r = "RFA:1";
            ok_cnt = 0;
            isHex8 = false;
            isFormStatus = false;
            fileTsk = 0;
            kamOneFoto = 0;
            kamFoto = 0;

        }

        public static void toggleHex8()
        {
            if (isHex8)
            {
                isHex8 = false;
            } 
            else
            {
                isHex8 = true;
            }
        }

        public static void clrHex8()
        {
            isHex8 = false;
        }

        /// <summary>
        /// With n = 5 the first byte is skipped, and bytes 1 to 4 must be 'O', 'K', CR, LF; with n
        /// = 4 the check starts at byte 0. It returns 1 on a match and 0 otherwise. Any other n
        /// returns 1 without checking.
        /// </summary>
        public static int checkAns(byte[] rbuf, int n)
        {
            int ret = 1;
            int rbuf_num = 0;

            if (n == 5)
            {
                rbuf_num++;
                if (rbuf[rbuf_num++] != 'O') ret = 0;
                if (rbuf[rbuf_num++] != 'K') ret = 0;
                if (rbuf[rbuf_num++] != 13) ret = 0;
                if (rbuf[rbuf_num++] != 10) ret = 0;
                return (ret);
            }
            if (n == 4)
            {
                if (rbuf[rbuf_num++] != 'O') ret = 0;
                if (rbuf[rbuf_num++] != 'K') ret = 0;
                if (rbuf[rbuf_num++] != 13) ret = 0;
                if (rbuf[rbuf_num++] != 10) ret = 0;
                return (ret);
            }
            return (ret);
        }

        /// <summary>
        /// Performs the same check as checkAns.
        /// </summary>
        public static int checkAnsStm(byte[] rbuf, int n)
        {
            int ret = 1;
            int rbuf_num = 0;

            if (n == 5)
            {
                rbuf_num++;
                if (rbuf[rbuf_num++] != 'O') ret = 0;
                if (rbuf[rbuf_num++] != 'K') ret = 0;
                if (rbuf[rbuf_num++] != 13) ret = 0;
                if (rbuf[rbuf_num++] != 10) ret = 0;
                return (ret);
            }
            if (n == 4)
            {
                if (rbuf[rbuf_num++] != 'O') ret = 0;
                if (rbuf[rbuf_num++] != 'K') ret = 0;
                if (rbuf[rbuf_num++] != 13) ret = 0;
                if (rbuf[rbuf_num++] != 10) ret = 0;
                return (ret);
            }
            return (ret);
        }

        /// <summary>
        /// Slides a 4-byte window over the end of the answer. For each of the cnt newest bytes, it
        /// copies the four bytes ending there into rbuf and sets ans to 1 when they read OK CR LF.
        /// With AnswerCnt = 6 and cnt = 2, the windows are bb[1..4] and bb[2..5]. Windows that
        /// would start before index 0 are skipped.
        /// </summary>
        public static void RecAnswer1( byte[] bb,int AnswerCnt, int cnt)
        {
            int i;

            for (i = 1; i <= cnt; i++)
            {
                int j = AnswerCnt - cnt + i;

                if (j >= (4))
                {
                    int k;
                    for (k = 0; k < 4; k++) rbuf[k] = bb[j + k - 4];
                    if (checkAns(rbuf, 4) != 0) ans = 1;

                }
            }
        }

        public static void RecAnswer( byte[] bb, int AnswerCnt, int cnt)
        {
            int i;
            int j,k;
            int n;

            // Stages 1 and 11 check five-byte answers, which allow one leading byte before OK CR
            // LF; every other stage checks four.
            if (stage_connect == 1) n = 5;
            else if (stage_connect == 2) n = 4;
            else if (stage_connect == 11) n = 5;
            else if (stage_connect == 12) n = 4;
            else n = 4;

            // Stage 4 only reads the version: a 22nd byte that is an ASCII digit is kept,
            // otherwise 21 bytes are taken. It returns before the OK scan, so ans is not set in
            // this stage.
            if (stage_connect == 4)
            {
                if (AnswerCnt == 21)
                {
                    if (bb[0] == 'd')
                    {
                        strVers = Str.ByteToStr(bb, 21);
                    }
                }

                if (AnswerCnt >= 22)
                {
                    if (bb[0] == 'd')
                    {
                        if (bb[21] >= 0x30 && bb[21] <= 0x39)
	                    {
		                    strVers = Str.ByteToStr(bb, 22);
	                    }
                        else
                        {
                            strVers = Str.ByteToStr(bb, 21);
                        }
                    }
                }

                return;
            }

            // Stage 5 treats any received data as an answer.
            if (stage_connect == 5)
            {
                ans = 1;
            }
            else if(stage_connect == 2) 
            {
                // Only an answer of exactly 36 bytes is used; its 20 bytes from index 4 become
                // strDeviceFact.
                if (AnswerCnt == 36)
                {
                    strDeviceFact = System.Text.Encoding.UTF8.GetString(bb, 4, 20);
                }
            }
            else if (stage_connect == 21) // чтение
            {
                // Copies the answer up to the first 0x79, which sets ans to 1, or the first 0x1f,
                // which sets it to 2. Bytes after that point are not copied, but stm_len still
                // holds the full count.
                for (j = 0; j < AnswerCnt; j++)
                {
                    stm_buf[j] = bb[j];
                    if (bb[j] == 0x79)
                    {
                        ans = 1;
                        break;
                    }
                    if (bb[j] == 0x1f)
                    {
                        ans = 2;
                        break;
                    }
                }
                stm_len = AnswerCnt;
            }
            else if (stage_connect == 22) // стирание
            {
                // Here ans becomes 1 only from the second 0x79 on, while any 0x1f sets 2. A 0x79
                // coming after a 0x1f can still set 1.
                int jj = 0;
                for (j = 0; j < AnswerCnt; j++)
                {
                    stm_buf[j] = bb[j];
                    if (bb[j] == 0x79)
                    {
                        if ((++jj) > 1) ans = 1;
                    }
                    else if (bb[j] == 0x1f)
                    {
                        ans = 2;
                    }
                }
                stm_len = AnswerCnt;
            }
            else if (stage_connect == 23) // запись
            {
                // Any answer in this stage sets ans to 1.
                ans = 1;
                for (j = 0; j < AnswerCnt; j++)
                {
                    stm_buf[j] = bb[j];
                }
                stm_len = AnswerCnt;
            }



            // Runs for every stage except 4 and scans the cnt newest bytes with an n-byte window,
            // as in RecAnswer1. A match sets ans to 1 even after a stage branch above has set 2.
            for (i = 1; i <= cnt; i++)
            {
                j = AnswerCnt - cnt + i;
                 
               if (j >= (n))
               {
                   for (k = 0; k < n; k++) rbuf[k] = bb[j + k - n];
                    if (checkAns(rbuf, n) != 0) ans = 1;
                   
               }
            }
        }

        public static void RecAnswerProg(byte[] bb,int cnt)
        {
            int i;

            for (i = 0; i < cnt; i++)
            {
                // AnswerCnt stops at 1000, so further bytes are dropped and the stm_buf copies
                // stay within 4096. The whole buffer is passed on with the new byte count, so the
                // windows end only at new positions.
                if (AnswerCnt < 1000)
                {
                    AnswerBuf[AnswerCnt++] = bb[i];
                }
            }
            RecAnswer(AnswerBuf,AnswerCnt, cnt);
        }

        /// <summary>
        /// Must be called before the request is sent, so that the new answer starts at AnswerBuf[0]
        /// and the byte counts match the stage checks.
        /// </summary>
        public static void WaitAns(byte stage)      // ждем ответ (OK)
        {
            ans = 0;
            AnswerCnt = 0;
            WaitAnswer = 1;
            stm_rec = 0;
            stage_connect = stage;
            if (stage > 20)
            {
                stm_rec = 1;
                stm_len = 0;
            }
        }
    }
}

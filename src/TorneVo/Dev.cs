/*
 * Turns a status report from the device into the data and display text of the status view. Dev
 * splits the report on CR, LF and commas into "key=value" items, strips quotes, spaces and
 * newlines, and hands the pairs to ObjData.UpdData. FillData then builds DeviceInfo,
 * PartZoneState, OutState and RfState from ObjData and stores their results back into it before
 * calling ObjData.UpdStat. DeviceInfo takes its raw strings from ObjData.dict, decodes the
 * temperature, trouble and network values, and GetStrInfo assembles the multi-line text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Management;



namespace TorneVo
{
    class Dev
    {

        public Dev()
        {

           
        }

        /// <summary>
        /// Splits at the first '=' only, so any later '=' stays in the value; quotes, spaces and
        /// newlines are dropped from both sides. For example, "temper" = "1A2B" yields key temper
        /// and value 1A2B. A string without '=' gives null.
        /// </summary>
        private KeyVal getKeyVal(string src)
        {
            string key = "";
            string val = ""; 
            int i;
            char c1;

            StringBuilder resSbKey = new StringBuilder();
            StringBuilder resSbVal = new StringBuilder();

            int pos = src.IndexOf('=');

            if (pos == -1)
            {
                return null;
            }

            string s1 = src.Substring(0, pos);
            for (i = 0; i < s1.Length; i++)
            {
                c1 = s1[i];

                if ((c1 != '"') && (c1 != ' ') && (c1 != '\n'))
                {
                    resSbKey.Append(c1);
                }
            }
            key = resSbKey.ToString();


             s1 = src.Substring(pos + 1);
            for (i = 0; i < s1.Length; i++)
            {
                c1 = s1[i];

                if ((c1 != '"') && (c1 != ' ') && (c1 != '\n'))
                {
                    resSbVal.Append(c1);
                }
            }
            val = resSbVal.ToString();

            return new KeyVal(key, val);
        }


        /// <summary>
        /// Items that getKeyVal rejects because they have no '=' are left out, so the result can be
        /// shorter than the input or empty.
        /// </summary>
        public List<KeyVal> getListKeyVal(List<string> srcListString)
        {
            List<KeyVal> resList = new List<KeyVal>();

            for(int i = 0;i < srcListString.Count; i++)
            {
                KeyVal kv = getKeyVal(srcListString[i]);
                if(kv != null)
                {
                    resList.Add(kv);
                }
            }
            return resList;

        }


        /// <summary>
        /// Commas split items just like line breaks, so a value cannot contain a comma. Empty
        /// pieces are dropped, so "a=1,,b=2\r\n" gives "a=1" and "b=2".
        /// </summary>
        public List<string> getListString(string  src)
        {
            List<string> resList = new List<string>();
            string[] srcArr = src.Split(new[] { '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < srcArr.Length; i++)
            {
                resList.Add(srcArr[i]);
            }
            return resList;
        }

       
       
     
        

        

        
       



        /// <summary>
        /// DeviceInfo reads ObjData.dict in its constructor, so ObjData must hold current data
        /// before this runs.
        /// </summary>
        private void FillData()
        {
            DeviceInfo di = new DeviceInfo();
            // GetStrInfo must run before IsValid, because isValid is set only inside GetStrInfo
            // and the constructor leaves it false.
            ObjData.StrInfo = di.GetStrInfo();
            ObjData.isValid = di.IsValid();
            
            PartZoneState pzs = new PartZoneState();
            ObjData.UpdListPartZone(pzs.getListPartZone());

            
            OutState os = new OutState();
            ObjData.UpdListOut(os.getListOut());

            RfState rs = new RfState();
            ObjData.UpdListRf(rs.getListRfZone());


            // UpdStat is called only after every list above has been replaced.
            ObjData.UpdStat();
        }

        /// <summary>
        /// Used when no report text is available: ObjData is reset with Init and the view data is
        /// rebuilt from that state.
        /// </summary>
        private void Empty()
        {
            ObjData.Init();
            FillData();
        }


        /// <summary>
        /// A null or empty report goes through Empty instead of being parsed. Otherwise the parsed
        /// pairs update ObjData before FillData rebuilds everything from it.
        /// </summary>
        public void UpdDeviceData(string src)
        {

            if ((src == null) || (src == ""))
            {
                Empty();
                return;
            }

            List<string> srcListString = getListString(src);
            ObjData.UpdData(getListKeyVal(srcListString));
            FillData();
            

        }


        /// <summary>
        /// Fills ObjData through DebInit instead of a device report, then builds the view data the
        /// same way.
        /// </summary>
        public void Debug()
        {
            ObjData.DebInit();
            FillData();
        }
    }





    /// <summary>
    /// Holds one status snapshot decoded from ObjData.dict at construction; the text builders below
    /// only read the decoded arrays.
    /// </summary>
    class DeviceInfo
    {
        /// <summary>
        /// Number of temperature slots. A slot holds 128 when no reading came for it, and
        /// getInfoTemper skips such slots.
        /// </summary>
        private const int NUMBER_TEMPER = 32;

        private string strTrbl;     
        private string str12v;        
        private string str3v;     
        private string strGsm1;    
        private string strGsm2;    
        private string strTcp;  
        private string strVers;
        private string strTemper;  
        private string strGprsSend;     
        private string strGprsRec;      
        private bool isValid;     
        private int gsm1;
        private int gsm2;
        private int gprs_send;      
        private int gprs_rec;       
       
        private int[] temper = new int[NUMBER_TEMPER];      
        private int[] trbl = new int[8];
        private int[] tcp = new int[8];

        /// <summary>
        /// Indexed by bit number of trbl[0] in getStrTrbl, so bit 0 picks the first text.
        /// </summary>
        private string[] strDescrTrbl1 = 
        {
            "Неисправность 220В",
			"Неисправность АКБ",
			"Неисправность сирены",
			"Неисправность 12VOUT",
			"Неисправность GSM",
			"Неисправность тампера",
			"Неисправность RF",
			"Неисправность пожарная",
			"Неисправность АКБ"
		};

        /// <summary>
        /// Entries 0 and 1 are chosen by bit 1 of the low nibble of the status byte in getStrTcp2
        /// and getStrTcp3.
        /// </summary>
        private string[] enet = { "Ethernet не подключен", "Ethernet подключен", "Ethernet "  };
        private string[] wifi = { "WI-FI не подключен", "WI-FI подключен", "WI-FI " };


        /// <summary>
        /// Every key listed here is read from ObjData.dict up front, and the Fill methods then
        /// decode the temperature, trouble and network strings. isValid starts false, and only
        /// GetStrInfo changes it.
        /// </summary>
        public DeviceInfo()
        {
            strTrbl = ObjData.dict["trbl"];
            str12v =  ObjData.dict["dv_12v"];
            str3v = ObjData.dict["dv_3v"];
            strGsm1 = ObjData.dict["dv_gsm1"];
            strGsm2 = ObjData.dict["dv_gsm2"];
            strTcp = ObjData.dict["tcp"];
            strVers = ObjData.dict["vers"];
            strTemper = ObjData.dict["temper"];
            strGprsSend = ObjData.dict["gprsSend"];
            strGprsRec = ObjData.dict["gprsRec"];

            FillTemper(strTemper);
            FillTrbl(strTrbl);
            FillTcp(strTcp);

            isValid = false;

            gsm1 = ConvGsm(strGsm1);
            gsm2 = ConvGsm(strGsm2);
            gprs_send = Str.StrToInt(strGprsSend);
            gprs_rec = Str.StrToInt(strGprsRec);
        }



        /// <summary>
        /// Maps a signal level to a percentage: a positive value v becomes (v+1)*100/32+15 in
        /// integer math, capped at 100. For "15": 16*100/32 = 50, plus 15 gives 65; "31" gives 115,
        /// which is capped to 100. Zero or a negative number is returned unchanged. Empty, null or
        /// non-numeric text gives -1, which GetStrInfo leaves out.
        /// </summary>
        private int ConvGsm(string strGsm)
        {
            int res = -1;
            if((strGsm != null) && (strGsm != ""))
            {
                if (int.TryParse(strGsm, out res))
                {
                    if(res > 0)
                    {
                        res = res + 1;
                        res = res * 100 / 32 + 15;
                        if (res > 100)
                        {
                            res = 100;
                        }
                    }
                }
                else
                {
                    res = -1;
                }
            }
            return res;
        }
    
	    /// <summary>
	    /// Slots are preset to 128 so sensors missing from the string stay marked as absent. The
	    /// string is cut to 64 characters, two per slot, and only as many slots as Str2Hex returns
	    /// are overwritten.
	    /// </summary>
	    private  void FillTemper(string s)
	    {
            int j;
            byte[] buff = new byte[128];
            byte[] outbuf = new byte[NUMBER_TEMPER];


		    for(j = 0;j < NUMBER_TEMPER; j++) temper[j]=128;
            // 64 = 32 * 2 
            if (s.Length > 64)
            {
                s = s.Substring(0, 64);
            }
            int n = Str.StrToByte(ref buff, s);            //из строки в байты
            int m = Str.Str2Hex(ref outbuf, buff, 0, n);     // байты в 2й разряд
            for (j = 0; j < m; j++)
            {
                temper[j] = outbuf[j];
            }

	    }

        /// <summary>
        /// At most 8 characters are decoded, and only the first two values are copied into trbl;
        /// getStrTrbl reads just trbl[0].
        /// </summary>
        private  void FillTrbl(string s)
        {
            int j;
            byte[] buff = new byte[NUMBER_TEMPER];
            byte[] outbuf = new byte[8];

            if (s.Length > 8)
            {
                s = s.Substring(0, 8);
            }
		    int n = Str.StrToByte(ref buff, s);            //из строки в байты
		    Str.Str2Hex(ref outbuf, buff, 0, n);     // байты в 2й разряд


		    for(j = 0;j < 2;j++) trbl[j] = outbuf[j];
	    }
        
        /// <summary>
        /// The text is padded with '0' or cut to exactly 16 characters so all eight tcp entries are
        /// filled; for example, "12" becomes "1200000000000000".
        /// </summary>
        private void FillTcp(string s)
        {
            int j;
            byte[] buff = new byte[NUMBER_TEMPER];
            byte[] outbuf = new byte[8];

            for (int i = s.Length; i < 16; i++)
            {
                s += "0";
            }
            if (s.Length > 16)
            {
                s = s.Substring(0, 16);
            }

           


            int n = Str.StrToByte(ref buff, s);            //из строки в байты
            
            Str.Str2Hex(ref outbuf, buff, 0, n);     // байты в 2й разряд
            for (j = 0; j < 8; j++)
            {
                tcp[j] = outbuf[j];
            }


        }

	    /// <summary>
	    /// Each set bit of trbl[0] adds its text and a line break. With trbl[0] = 5, bits 0 and 2
	    /// give the first and third entries.
	    /// </summary>
	    private string getStrTrbl()
        {
            int j;
		    string sres;

            StringBuilder resSb;
            resSb = new StringBuilder();

		    int trb1=trbl[0];
		    for(j = 0; j < 8; j++)
		    {
			    if((trb1 & (1 << j)) != 0)
			    {
				    resSb.Append(strDescrTrbl1[j]);
				    resSb.Append("\r\n");
	            }
		    }
	    
            sres = resSb.ToString();
            return sres;
        }

        /// <summary>
        /// Only the high nibble of tcp[0] is used. Any nonzero nibble reports a successful GPRS
        /// send, and its bits 0 to 2 add ",IP1" to ",IP3". For tcp[0] = 0x50 the nibble is 5,
        /// giving "GPRS отправка успешна,IP1,IP3". A nonzero low nibble on its own yields an empty
        /// string.
        /// </summary>
        private string getStrTcp1()
        {
            int i;
            string sres;
            int tcp1 = tcp[0];

            StringBuilder resSb;
            resSb = new StringBuilder();

            if (tcp1 == 0) return ("");

            int j = tcp1 >> 4;
            if (j != 0)
            {
                resSb.Append("GPRS отправка успешна");
                for (i = 0; i < 3; i++)
                {
                    if ((j & (1 << i)) != 0)
                    {
                        resSb.Append(",IP");
                        resSb.Append(i + 1);
                    }
                }
                
            }
            if (resSb.Length != 0)
            {
                resSb.Append("\r\n");
            }


            sres = resSb.ToString();
            return sres;
        }

        /// <summary>
        /// A nonzero high nibble of tcp[1] reports a successful Ethernet send with its IP numbers,
        /// as in getStrTcp1. Otherwise a nonzero low nibble reports the link state by its bit 1, so
        /// 0x02 gives enet[1] and 0x01 gives enet[0]. Zero gives an empty string.
        /// </summary>
        private string getStrTcp2()
        {
            int i;
            string sres;
            int tcp2 = tcp[1];


            StringBuilder resSb;
            resSb = new StringBuilder();

            if (tcp2 == 0) return ("");

            int j = tcp2 & 15;
            int k = tcp2 >> 4;
            if (k != 0)
            {
                resSb.Append("Ethernet отправка успешна");
                for (i = 0; i < 3; i++)
                {
                    if ((k & (1 << i)) != 0)
                    {
                        resSb.Append(",IP");
                        resSb.Append(i + 1);
                    }
                }
                
            }
            else if (j != 0)
            {
                if ((j & 2) != 0)
                {
                    resSb.Append(enet[1]);
                }
                else
                {
                    resSb.Append(enet[0]);
                }
            }

            if (resSb.Length != 0)
            {
                resSb.Append("\r\n");
            }

            sres = resSb.ToString();
            return sres;
        }

        /// <summary>
        /// Decodes tcp[2] for WI-FI by the same rules as getStrTcp2, taking the link texts from
        /// wifi.
        /// </summary>
        private string getStrTcp3()
        {
            int i;
            string sres;
            int tcp3 = tcp[2];

            StringBuilder resSb;
            resSb = new StringBuilder();

            if (tcp3 == 0) return ("");

            int j = tcp3 & 15;
            int k = tcp3 >> 4;
            if (k != 0)
            {
                resSb.Append("WI-FI отправка успешна");
                for (i = 0; i < 3; i++)
                {
                    if ((k & (1 << i)) != 0)
                    {
                        resSb.Append(",IP");
                        resSb.Append(i + 1);
                    }
                }

            }
            else if (j != 0)
            {
                if ((j & 2) != 0)
                {
                    resSb.Append(wifi[1]);
                }
                else
                {
                    resSb.Append(wifi[0]);
                }
            }

            if (resSb.Length != 0)
            {
                resSb.Append("\r\n");
            }

            sres = resSb.ToString();
            return sres;
        }


        /// <summary>
        /// Prints tcp[3] directly as a WI-FI percentage; zero produces nothing.
        /// </summary>
        private string getStrTcp4()
        {
            string sres;
            int tcp4 = tcp[3];

            StringBuilder resSb;
            resSb = new StringBuilder();

            if (tcp4 == 0) return ("");

            int j = tcp4;
            
            if (j != 0)
            {
                resSb.Append("WI-FI=");
                resSb.Append(j);
                resSb.Append("%");
            }
            

            if (resSb.Length != 0)
            {
                resSb.Append("\r\n");
            }

            sres = resSb.ToString();
            return sres;
        }

        /// <summary>
        /// Each slot that is not 128 gets a line with its label and value. Slots 0 to 2 are named
        /// by terminal, slot 3 has no label, and slots 4 to 7 give address i-3. From slot 8, groups
        /// of four give address (i-8)/4+1 and input (i-8)%4+1, so slot 13 becomes address 2, IN2,
        /// and slot 31 becomes address 6, IN4.
        /// </summary>
        private string getInfoTemper()
        {
            int i;
            string sres;

            StringBuilder resSb;
            resSb = new StringBuilder();

            for (i = 0; i < NUMBER_TEMPER; i++)
            {
                if (temper[i] != 128)
                {
                    resSb.Append("Temp");
                    resSb.Append(i + 1);
					if(i==0)
					{
						resSb.Append(" (клемма Т)");
					}
                    else if (i==1)
					{
						resSb.Append(" (клемма CLK)");
					}
					else if (i==2)
					{
						resSb.Append(" (клемма DATA)");
					}
                    else if (i >= 4&&i<8)
					{
						int j;
						j = i - 3;
						resSb.Append(" (85xx адрес ");
						resSb.Append(j);
						resSb.Append(")");
					}
                    else if (i >=8) 
					{
						int j,k;
						j = (i - 8) / 4 + 1;
						k = (i - 8) % 4 + 1;
						resSb.Append(" (8108 адр");
						resSb.Append(j);
						resSb.Append(" клемма IN");
						resSb.Append(k);
						resSb.Append(")");
					}

                    resSb.Append(" = ");
                    resSb.Append(temper[i]);
                    resSb.Append("град");
                    resSb.Append("\r\n");

                }
            }

            sres = resSb.ToString();
            return sres;

        }

        public bool IsValid()
        {
            return isValid;

        }


        /// <summary>
        /// Returns "Нет данных" with isValid false when strVers starts with "0000", so strVers must
        /// have at least four characters. Otherwise lines are added in a fixed order: version,
        /// voltages if present, GSM levels unless -1, the four network lines, troubles,
        /// temperatures and the GPRS byte counters. isValid then becomes true.
        /// </summary>
        public string GetStrInfo()
        {
            StringBuilder resSb;
            resSb = new StringBuilder();

            if (strVers.Substring(0, 4) == "0000")
            {
                isValid = false;
                resSb.Append("Нет данных");
                return resSb.ToString();
            }
            

            resSb.Append("Версия: ");
            resSb.Append(strVers);
            resSb.Append("\r\n");

            if (str12v != null && str12v != "")
            {
                resSb.Append("Напряжение питания=");
                resSb.Append(str12v);
                resSb.Append("В");
                resSb.Append("\r\n");
            }
            
            if (str3v != null && str3v != "")
            {
                resSb.Append("Напряжение батареи=");
                resSb.Append(str3v);
                resSb.Append("В");
                resSb.Append("\r\n");
            }

            if (gsm1 != -1)
            {
                resSb.Append("GSM1=");
                resSb.Append(gsm1);
                resSb.Append("%");
                resSb.Append("\r\n");
            }

            if (gsm2 != -1)
            {
                resSb.Append("GSM2=");
                resSb.Append(gsm2);
                resSb.Append("%");                
                resSb.Append("\r\n");
            }


            string str_tcp1;
            str_tcp1 = getStrTcp1();

            string str_tcp2;
            str_tcp2 = getStrTcp2();

            string str_tcp3;
            str_tcp3 = getStrTcp3();

            string str_tcp4;
            str_tcp4 = getStrTcp4();

            
            if (str_tcp1 != "")
            {
                resSb.Append(str_tcp1);
            }
            if (str_tcp2 != "")
            {
                resSb.Append(str_tcp2);
            }
            if (str_tcp3 != "")
            {
                resSb.Append(str_tcp3);
            }
            if (str_tcp4 != "")
            {
                resSb.Append(str_tcp4);
            }


            resSb.Append(getStrTrbl());



            resSb.Append(getInfoTemper());
              

            resSb.Append("GPRS отпр.=");
            resSb.Append(gprs_send);
            resSb.Append(" байт");
            resSb.Append("\r\n");

            resSb.Append("GPRS принято=");
            resSb.Append(gprs_rec);
            resSb.Append(" байт");
            resSb.Append("\r\n");

            isValid = true;

            return resSb.ToString();
        }

    }


}

/*
 * Checks that the firmware file chosen for flashing fits the connected device. It compares the
 * identity read from the port (conn.strDeviceFact) with the one the file names
 * (conn.strNameDevice). When they do not fit, it shows a message box naming both and returns 0;
 * otherwise it returns 1.
 */
using System;
using System.Windows.Forms;

namespace TorneVo
{
    static class CheckDevice
    {
        public static int CheckDevAndFile() 
        {
            string strDev = "unknown";
            int err = 0;


            // Only the first 14 characters are compared. An identity of 18 characters or fewer
            // leaves strDev as "unknown", which fails the check below unless dg2010 is set.
            if (conn.strDeviceFact != "" && conn.strDeviceFact.Length > 18)
            {
                strDev = conn.strDeviceFact.Substring(0, 14);

            }
            // A nonzero dg2010 skips the comparison and the method returns 1. Equal strings pass,
            // and so do the listed pairs of different strings. A device reporting "boot        06"
            // passes with any file.
            if (conn.dg2010 == 0 && strDev != conn.strNameDevice)
            {
                if ((strDev == "21xx        12" && conn.strNameDevice == "2128        12")
                 || (strDev == "21xx        11" && conn.strNameDevice == "212P        11")
                 || (strDev == "21xx        12" && conn.strNameDevice == "212P        12")
                 || (strDev == "21xx        13" && conn.strNameDevice == "212P        13")
                 || (strDev == "21xx        14" && conn.strNameDevice == "212P        14")
                 || (strDev == "2127        14" && conn.strNameDevice == "212P        14")
                 || (strDev == "2025        01" && conn.strNameDevice == "2025        02")
                 || (strDev == "8516        01" && conn.strNameDevice == "8516        02")
                 || (strDev == "8516        02" && conn.strNameDevice == "8516        01")
                 || (strDev == "8516        02" && conn.strNameDevice == "8516        03")
                 || (strDev == "8516        03" && conn.strNameDevice == "8516        02")
                 || (strDev == "PB46        02" && conn.strNameDevice == "PB46        01"))
                {


                }
                else if (strDev == "boot        06")
                {
                }
                else
                {
                    err = 1;
                }
            }

            if (err != 0)
            {
                string strDev1;
                string strNameDevice1;
                string strErr;
                string strErr1;
                string strErr2;
                // Both names are shortened for the message: the text before the first space, then
                // a "v", then the suffix from index 12. For example, "2128        12" becomes
                // "2128v12".
                if (strDev != "unknown")
                {
                    int i = strDev.IndexOf(' ');
                    strDev1 = strDev.Substring(0, i);
                    strDev1 += "v";
                    strDev1 += strDev.Substring(12);
                }
                else
                {
                    strDev1 = strDev;
                }

                // The file's name is reshaped the same way, so it is expected to contain a space
                // and be at least 12 characters long.
                int j = conn.strNameDevice.IndexOf(' ');
                strNameDevice1 = conn.strNameDevice.Substring(0, j);
                strNameDevice1 += "v";
                strNameDevice1 += conn.strNameDevice.Substring(12);


                strErr = "Этот файл прошивки не подходит.";
                strErr1 = " Файл для " + strNameDevice1;
                strErr2 = ", устройство - " + strDev1;
                MessageBox.Show(strErr + strErr1 + strErr2);
                return 0;
            }
            return 1;
        }
    }
}

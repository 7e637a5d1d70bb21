/*
 * Decodes the output strings in ObjData.dict into per-output arrays for 32 outputs and turns them
 * into OutItem tiles. The constructor reads fout, sout and OutTrbl, so ObjData.Init or UpdData
 * must have run first. Otherwise dict is null and the read throws. Function codes come one byte
 * per output, while state and trouble come packed one bit per output.
 */
using System.Collections.Generic; 

namespace TorneVo
{
 /// конструктор берет из словаря строки состояний, функций и неисправностей выходов; getListOut возвращает список по каждому выходу
 class OutState
 {
  private const int NUMBER_OUT=32;
  private int[] functOut=new int[NUMBER_OUT];/// массив функций по каждому выходу
  private int[] statOut=new int[NUMBER_OUT];/// массив статусов по каждому выходу
  private string strSout;/// строка текущих состояний на выходах
  private string strFout;/// строка функций выходов
  private int[] trblOut = new int[NUMBER_OUT];/// массив неисправностей по каждому выходу
  private string strTrblOut;
  public OutState()
  {
   strFout = ObjData.dict["fout"];
   strSout = ObjData.dict["sout"];
   strTrblOut=ObjData.dict["OutTrbl"];	
   FillOutState();
  }
  private void FillOutState()
  {
   FillFout(strFout);
   FillSout(strSout);
   FillTrblout(strTrblOut);
  }
  private void FillFout(string s)
  {
   byte[] b = new byte[128];
   byte[] c = new byte[NUMBER_OUT];
   // Only the first 64 characters are used, and the resulting bytes in c are copied one per output
   // into functOut.
   if (s.Length > 64) { s = s.Substring(0, 64); }
   int l1 = Str.StrToByte(ref b, s);
   Str.Str2Hex(ref c, b, 0, l1);
   for (int i = 0; i < NUMBER_OUT; i++)
   {
    functOut[i] = c[i];
   }
  }
  private void UpdStatOut(byte[] b, int len_src)
  {
   byte[] c = new byte[NUMBER_OUT];
   int l = Str.Str2Hex(ref c, b, 0, len_src);
   int d1, i1;
   for (int i = 0; i < l; i++)
   {
    d1 = c[i];
    for (int j = 0; j < 8; j++)
    {
     i1 = i * 8 + j;
     if (i1 > NUMBER_OUT) { break; }
     // Bit j of byte i sets the entry for output i*8+j. For a byte of 0x05 at i=0, outputs 0 and 2
     // become 1 and the other six of the first eight become 0.
     if ((d1 & (1 << j)) != 0)
     {
      statOut[i1] = 1;
     }
     else
     {
      statOut[i1] = 0;
     }
    }
   }
  }
  private void UpdTrblOut(byte[] b, int len_src)
  {
   byte[] c = new byte[NUMBER_OUT];
   int l = Str.Str2Hex(ref c, b, 0, len_src);
   int d1, i1;
   for (int i = 0; i < l; i++)
   {
    d1 = c[i];
    for (int j = 0; j < 8; j++)
    {
     i1 = i * 8 + j;
     if (i1 > NUMBER_OUT) { break; }
     if ((d1 & (1 << j)) != 0)
     {
      trblOut[i1] = 1;
     }
     else
     {
      trblOut[i1] = 0;
     }
    }
   }
  }
  private void FillSout(string s)
  {
   byte[] b = new byte[NUMBER_OUT];
   // At most 8 characters are taken, the same limit FillTrblout uses.
   if (s.Length > 8) { s = s.Substring(0, 8); }
   int l1 = Str.StrToByte(ref b, s);
   UpdStatOut(b, l1);
  }
  private void FillTrblout(string s)
  {
   byte[] b = new byte[NUMBER_OUT];
   if (s.Length > 8) { s = s.Substring(0, 8); }
   int l1 = Str.StrToByte(ref b, s);
   UpdTrblOut(b, l1);
  }



  public List<OutItem> getListOut()
  {
   List<OutItem> list = new List<OutItem>();
   int lastOut = 0;
   for (int i = 0; i < NUMBER_OUT; i++)
   {
    // lastOut ends as one past the highest output with a non-zero function. If only output 6 is
    // set, the result is 7; if no output is set, the floor below raises it to 4.
    if (functOut[i]!=0)
    {
     lastOut=i+1;      
    }
   }

   if (lastOut < 4) { lastOut = 4; }/// 1-статус выход, 2- Remote выход,3-Termo выход,4-Рабочий выход 
   for (int i = 0; i < lastOut; i++)
   {
    OutItem o = new OutItem(i, functOut[i], statOut[i],trblOut[i]);
    list.Add(o);
   }
   return list;
  }  
 }
}

using System.Collections.Generic; 

namespace TorneVo
{
 /// Класс Part   
 class Part
 {
  public int number;  /// номер раздела, начиная с нуля  
  public int status;  /// текущее состояние раздела
  public string strStat;/// строка статуса раздела
  public int statPart;/// индекс в массиве статусов
  #region Status part
   const int STATUS_ABSENT = 0x00;
   const int STATUS_NOT_ARMED = 0x01;
   const int STATUS_TIME_OUT = 0x02;
   const int STATUS_ARMED = 0x04;
   const int STATUS_TIME_IN = 0x08;
   const int STATUS_BYPASS = 0x10;
   const int STATUS_FORCE = 0x80;/// бит принудительной охраны
   const int STATUS_NOT_READY = 0x20;
   const int STATUS_ALARM = 0x40;

   
   const int   S_P_READY =1; // готов_____
   const int   S_P_TIME_IN =2;//задержка снятия_____
   const int   S_P_ARMED =3;//под охраной____
   const int   S_P_TIME_OUT =4;//задержка постановки_____
   const int   S_P_NOT_READY =5;//не готов_____
   const int   S_P_ALARM =6;/// сработала от ОЗ, снят с охраны
   const int   S_P_ALARM_ARMED =7;/// сработала от ОЗ, был под охраной
   const int   S_P_BYPASS =8;//частичная охрана_____
   const int   S_P_FORCE =9;/// принудительная постановка
   const int   S_P_END =10;
   #endregion
   ///массив зон раздела   
   public List<Zone> listZones = new List<Zone>();
   public Part(int n, int s, List<Zone> z)
   {
    number = n;/// номер раздела, начиная с нуля  
    status = s;/// состояние раздела	
    statPart=GetIndStatusPart(s);/// находим индекс для массива статусов
    strStat = GetStrStatusPart(statPart);/// получаем строку статуса раздела
    listZones = z;/// список зон        
   }
   /// <summary>
   /// Ignores NOT_READY and ALARM when comparing the arming bits. Example: 0x41 (NOT_ARMED|ALARM)
   /// becomes 0x01, which gives S_P_ALARM; 0x44 gives S_P_ALARM_ARMED.
   /// </summary>
   public static int GetIndStatusPart(int status)
   {
    int armBits = status & (~(STATUS_NOT_READY | STATUS_ALARM));
    int ss_p;
    // Checked first, so a raw 0 gives index 0 ("-") and never "Готов".
    if (status == STATUS_ABSENT)
    {
     ss_p = 0;
    }
    else if ((status & STATUS_ALARM) != 0)
    {
     // Alarm takes priority over every arming state.
     if (armBits == STATUS_NOT_ARMED)
      ss_p = S_P_ALARM;
     else
      ss_p = S_P_ALARM_ARMED;
    }
    else if (armBits == STATUS_ARMED)
     ss_p = S_P_ARMED;
    else if (armBits == (STATUS_ARMED|STATUS_BYPASS))
     ss_p = S_P_BYPASS;
    else if (armBits == (STATUS_ARMED|STATUS_BYPASS|STATUS_FORCE))
     ss_p = S_P_FORCE;
    else if ((armBits & STATUS_TIME_OUT) != 0)
     ss_p = S_P_TIME_OUT;
    else if ((armBits & STATUS_TIME_IN) != 0)
     ss_p = S_P_TIME_IN;
    else if ((status & STATUS_NOT_READY) != 0)
     ss_p = S_P_NOT_READY;
    else
     ss_p = S_P_READY;
    return ss_p;
   }

   /// возвращает строку состояния раздела из массива строк по известному индексу
   public static string GetStrStatusPart(int p)
   {
    string[] s ={ "-",
          "Готов",
          "Задержка на вход",            
          "На охране",
          "Задержка на выход",
          "Не готов",
          "Тревога (снят)",
          "Тревога (на охране)",
          "Частичная охрана",
          "Принудительная охрана",
          "-"};
    
    // p must be between 0 and 10, or the lookup throws. GetIndStatusPart returns only 0 to 9.
    return s[p];
   }
  }
}

/*
 * Builds one display tile for an output from three numbers: its function code, its on/off state
 * and its trouble flag. The constructor derives every text and colour from those numbers once.
 * Changing FunctOut, StatOut or TrblOut later through the setters therefore does not update
 * StrFunctOut, StrDescrOut or StatColor. For colour, an unused output takes priority, then
 * trouble, then the on/off state.
 */
using System.Drawing;

namespace TorneVo
{
 /// Класс элемента Out    
 class OutItem
 {
  #region функции выходов
  /// <summary>
  /// The codes match positions in strFouts; for example, 3 is сирена and 22 is авария связи.
  /// FOUT_END (23) and the entry after it map to empty text.
  /// </summary>
  private const int FOUT_OFF = 0;
	private const int FOUT_STATUS_ARM_ALARM = 1;
	private const int FOUT_STATUS_ARM = 2;
	private const int FOUT_SIREN = 3;
	private const int FOUT_REMOTE = 4;
	private const int FOUT_TRBL_GSM = 5;
	private const int FOUT_TIMETABLE = 6;
	private const int FOUT_TERMO_DOWN = 7;
	private const int FOUT_TERMO_UP = 8;
	private const int FOUT_AFTER_ARM = 9;
	private const int FOUT_AFTER_DISARM = 10;
	private const int FOUT_FIRE_RESET = 11;
	private const int FOUT_ZONE = 12;
	private const int FOUT_PART_ALARM = 13;
	private const int FOUT_FIRE_TABLE = 14;
	private const int FOUT_FIRE_LED = 15;
	private const int FOUT_TROUBLE = 16;	
	private const int FOUT_STATUS_ARM_REPORT = 17;
	private const int FOUT_AFTER_ARM_TIMEOUT = 18;
	private const int FOUT_FIRE_SIREN = 19;
	private const int FOUT_AS_BUZZER = 20;
	private const int FOUT_FIRE_LAUNCH = 21;/// суточный пуск 
  private const int FOUT_COMM_FAIL = 22;/// авария связи
	private const int FOUT_END = 23;
  #endregion
  #region fields
  private int ind;/// индекс в списке выходов    
  private string[] strFouts = { "не задействован", 
                  "статус", 
                  "статус", 
                  "сирена", 
                  "удаленно управляемый", 
                  "неиспр.GSM", 
                  "упр. по расписанию",
                  "обогрев", 
                  "охлаждение", 
                  "вкл при постановке на охрану ",
                  "вкл при снятии ",
                  "сброс пожарных датчиков ",
                  "вкл при нарушении зоны ",
                  "вкл при тревоге раздела ",
                  "пожарная табличка",
                  "пожар",
                  "неисправность",
                  "статус по отчету",
                  "статус",
                  "пожарная сирена",
                  "бузер",
                  "пуск",
                  "авария связи",
                  "",""};
  /// <summary>
  /// Indexed by getColor: 0 for an unused output, 1 for off, 2 for on, 3 for trouble.
  /// </summary>
  private System.Drawing.Color[] outColor = { System.Drawing.Color.Azure, 
                                System.Drawing.Color.LightBlue,
                                System.Drawing.Color.LightPink, 
                                System.Drawing.Color.Yellow };
  private string nameOut;  /// строка с именем выхода
  private string strStatOut;/// текущее состояние выхода выключен, включен
  private int statOut;/// состояние вкл, выкл
  private string strFunctOut;/// функция выхода
  private int functOut; /// номер функции выхода
  private string strDescrOut;/// описание для плитки 
  private System.Drawing.Color statColor;
  private int trblOut;/// неиспр
  private string strTrblOut;
  #endregion
  #region properties
  public int Ind
  {
   set { ind = value; }
   get { return ind; }
  }
  public string NameOut
  {
   set { nameOut = value; }
   get { return nameOut; }
  }
  public string StrStatOut
  {
   set { strStatOut = value; }
   get { return strStatOut; }
  }
  public int StatOut
  {
   set { statOut = value; }
   get { return statOut; }
  }
  public string StrFunctOut
  {
   set { strFunctOut = value; }
   get { return strFunctOut; }
  }
  public int FunctOut
  {
   set { functOut = value; }
   get { return functOut; }
  }
  public string StrDescrOut
  {
   set { strDescrOut = value; }
   get { return strDescrOut; }
  }
  public System.Drawing.Color StatColor
  {
   set { statColor = value; }
   get { return statColor; }
  }
  public int TrblOut
  {
   set { trblOut = value; }
   get { return trblOut; }
  }
  public string StrTrblOut
  {
   set { strTrblOut = value; }
   get { return strTrblOut; }
  }
  #endregion  
 #region functions
  /// <summary>
  /// Order matters here: strFunctOut, strStatOut and strTrblOut must be set before getStrDescrOut,
  /// which concatenates them. _ind is zero-based, and getName shows it one-based, so 0 becomes
  /// "Выход 1".
  /// </summary>
  public OutItem(int _ind, int f,int s,int trbl)
  {
   ///инициализация полей
   ind = _ind;
   functOut = f;
   statOut = s;
   trblOut = trbl;
   strFunctOut = getStrFunct(functOut);
   strStatOut = getStrState(statOut);
   nameOut = getName(ind);
   strTrblOut = getStrTrbl(trblOut);
   strDescrOut = getStrDescrOut();
   statColor = getColor(functOut, statOut,trblOut);
  }
  private string getStrFunct(int funct)
  {
   // Codes past the end of the table (25 and up) fall back to entry 0, не задействован, while 23
   // and 24 give an empty string.
   if (funct >= strFouts.Length) { funct = 0; }
   string s = strFouts[funct];
   return s;
  }
  private string getStrState(int stat)
  {
   string s = "";
   // Any non-zero state counts as включен, not only 1.
   if (stat==0) { s = "выключен"; }
   else { s =  "включен"; }
   return s;
  }
  private string getStrTrbl(int stat)
  {
   string s = "";
   if (stat == 0) { s = ""; }
   else { s = "неисправен"; }
   return s;
  }
  private string getStrDescrOut()
  {
   string str;
   // When there is trouble, the second line shows неисправен instead of the on/off text. The two
   // lines are joined with CRLF.
   if (trblOut != 0)
   {
    str = strFunctOut + "\r\n" + strTrblOut;
   }
   else
   {
    str = strFunctOut + "\r\n" + strStatOut;
   }
   return str;
  }
  private string getName(int n)
  {
   return "Выход " + (n + 1).ToString();
  }
  private System.Drawing.Color getColor(int f,int s, int trbl)
  {
   Color c;
   // An unused output wins even if trouble is flagged: f=3, trbl=1 gives Yellow, while f=0, trbl=1
   // gives Azure.
   if (f == 0)//выход не используется
   {
    c = outColor[0];
   }
   else if(trbl!=0)
   {
    c = outColor[3];/// неиспр   
   }
   else
   { 
    // States above 1 count as off, so s=5 gives index 1 (LightBlue), and s=1 gives index 2
    // (LightPink).
    if (s > 1) { s = 0; }
    c = outColor[s+1];
   }
   return c;
  }
#endregion
 }
}

/*
 * Display tile for either a part or a zone, chosen by isP being 1. The constructor builds the
 * caption from the zero-based index and picks the colour from the status number, using one table
 * for parts and another for zones.
 */
using System.Drawing;

namespace TorneVo
{
 class PartZoneItem
 {
  private string nameZone;/// наименование зоны/раздела
  private string statZone;///текущее состояние зоны/раздела
  private Color statColor;
  private int indZone;
  private string descrZone;
  private int isPart;
  /// <summary>
  /// Ten entries, indexed 0–9, the same range that Part.GetIndStatusPart returns.
  /// </summary>
  private Color[] partColor = { Color.AliceBlue, 
                  Color.LightGreen, 
                  Color.LightSalmon, 
                  Color.LightSalmon,
                  Color.LightSalmon,
                  Color.LightGray, 
                  Color.Salmon,
                  Color.Salmon,
                  Color.LightSalmon,
                  Color.LightSalmon};
  private Color[] zoneColor = { Color.PaleGreen,
          Color.LightPink,
          Color.Tomato,
          Color.DeepSkyBlue};
 public Color StatColor
 {
  set { statColor = value; }
  get { return statColor; }
 }
  public string NameZone
  {
   set { nameZone = value; }
   get { return nameZone; }
  }
  public string StatZone
  {
   set { statZone = value; }
   get { return statZone; }
  }
  public int Ind
  {
   set { indZone = value; }
   get { return indZone; }
  }
  public string DescrZone
  {
   set { descrZone = value; }
   get { return descrZone; }
  }
  public int IsPart
  {
   set { isPart = value; }
   get { return isPart; }
  }
  public PartZoneItem(int isP,int ind, string name,int stat,string strStat,string descr)
  {
   indZone = ind;
   nameZone = name;
   statZone = strStat;
   descrZone = descr;
   isPart = isP;   
   // The name argument is replaced here, so the caption always comes from ind; for example, ind=0
   // as a part gives " раздел 1".
   if (isPart==1)
   { 
    nameZone = " раздел " + (ind+1).ToString(); 
   }
   else
   {
    nameZone = " зона " + (ind+1).ToString();
   }
   statColor = getColor(stat);
  }
  private Color getColor(int s)
  {
   Color c = Color.LightGray;
   if (isPart==1)
   {
    // Part states above 9 fall back to AliceBlue (0), and zone states above 3 fall back to
    // LightPink (1).
    if (s > 9) { s = 0; }
    c = partColor[s];
   }
   else
   {
    if (s > 3) { s = 1; }
    c = zoneColor[s];
   }
   return c;
  }
 }
}

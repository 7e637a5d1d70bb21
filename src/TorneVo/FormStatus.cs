/*
 * Shows a panel's live status in one window. A 100 ms timer polls the opened serial port and
 * passes each chunk to PortReceived. PortReceived sends the bytes to conn while conn.WaitAnswer is
 * nonzero, and otherwise to RecStat once Load has enabled it. RecStat's EventReceivedMes hands
 * each frame string to Dev.UpdDeviceData, and ObjData.EventUpdStat makes UpdStat rewrite the info
 * text and rebuild all three tile panels from ObjData. The static subscriptions made in the
 * constructor and Load are undone on close, so a closed form is not called again.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace TorneVo
{
    /// <summary>
    /// Status window: reads the panel's port, hands the bytes to RecStat (or to conn while a
    /// programming answer is awaited) and redraws the info text and tiles on ObjData.EventUpdStat.
    /// </summary>
    class FormStatus : Form
    {
        private string portName;
        private SerialPort port;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so the whole receive path, including the
        /// redraw, can touch controls without marshalling.
        /// </summary>
        private Timer timerPort = new Timer();
        /// <summary>
        /// Parses each received frame into ObjData; the Demo button also fills ObjData through it.
        /// </summary>
        private Dev dev = new Dev();

        /// <summary>
        /// Internal so the tests can read the info text and tile panels directly.
        /// </summary>
        internal TextBox textInfo = new TextBox();
        internal FlowLayoutPanel panelPartZone = new FlowLayoutPanel();
        internal FlowLayoutPanel panelOut = new FlowLayoutPanel();
        internal FlowLayoutPanel panelRf = new FlowLayoutPanel();
        internal Button buttonDemo = new Button();

        public FormStatus(string port)
        {
            portName = port;
            Text = "Состояние прибора" + (port != null ? " - " + port : "");
            Size = new Size(1000, 700);

            textInfo.Multiline = true;
            textInfo.ReadOnly = true;
            textInfo.ScrollBars = ScrollBars.Vertical;
            textInfo.Dock = DockStyle.Left;
            textInfo.Width = 320;

            buttonDemo.Text = "Демо";
            buttonDemo.Dock = DockStyle.Top;
            buttonDemo.Click += (s, e) => dev.Debug();

            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 1;
            table.RowCount = 3;
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
            table.Controls.Add(MakeGroup("Разделы и зоны", panelPartZone), 0, 0);
            table.Controls.Add(MakeGroup("Выходы", panelOut), 0, 1);
            table.Controls.Add(MakeGroup("Радиозоны", panelRf), 0, 2);

            // The Fill table is added before the Left and Top controls, so docking gives those
            // their edges first and the table takes the space left over.
            Controls.Add(table);
            Controls.Add(textInfo);
            Controls.Add(buttonDemo);

            timerPort.Interval = 100;
            timerPort.Tick += TimerPortTick;
            Load += FormStatusLoad;
            Shown += FormStatusShown;
            FormClosed += FormStatusClosed;

            // conn is set up before any port byte can arrive, since PortReceived consults it
            // first.
            conn.Init();
            ObjData.EventUpdStat += UpdStat;
            RecStat.EventReceivedMes += ReceivedMes;
            // This empty frame is sent after UpdStat is subscribed, so the window opens on the
            // no-data state. The tests expect 'Нет данных', one partition with four zones, and
            // four outputs.
            dev.UpdDeviceData("");
        }

        private static GroupBox MakeGroup(string title, FlowLayoutPanel panel)
        {
            GroupBox group = new GroupBox();
            group.Text = title;
            group.Dock = DockStyle.Fill;
            panel.Dock = DockStyle.Fill;
            panel.AutoScroll = true;
            group.Controls.Add(panel);
            return group;
        }

        private void FormStatusLoad(object sender, EventArgs e)
        {
            // PortReceived passes status bytes to RecStat only while this flag is set;
            // FormStatusClosed clears it again.
            RecStat.SetFormStatusEnable();
        }

        // The port is opened once the window is up, so a failure is told over it.
        private void FormStatusShown(object sender, EventArgs e)
        {
            // With no port name the timer still starts, and each tick returns at once.
            if (portName != null)
            {
                try
                {
                    // 115200 baud, no parity, 8 data bits, one stop bit.
                    port = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
                    port.Open();
                }
                catch (Exception ex)
                {
                    // A null port makes every tick return early, so the window stays usable
                    // without one.
                    port = null;
                    MessageBox.Show("Не удалось открыть порт " + portName + ": " + ex.Message);
                }
            }
            timerPort.Start();
        }

        private void FormStatusClosed(object sender, FormClosedEventArgs e)
        {
            timerPort.Stop();
            RecStat.ClrFormStatusEnable();
            // The static events would otherwise keep a reference to this closed form and go on
            // calling its disposed controls.
            ObjData.EventUpdStat -= UpdStat;
            RecStat.EventReceivedMes -= ReceivedMes;
            if (port != null)
            {
                port.Close();
            }
        }

        // Mono's SerialPort never raises DataReceived, so the port is polled.
        private void TimerPortTick(object sender, EventArgs e)
        {
            if (port == null || !port.IsOpen)
            {
                return;
            }
            // BytesToRead sizes the buffer, but Read may return fewer bytes, so len rather than
            // buf.Length is passed on.
            int count = port.BytesToRead;
            if (count <= 0)
            {
                return;
            }
            byte[] buf = new byte[count];
            int len = port.Read(buf, 0, buf.Length);
            PortReceived(buf, len);
        }

        /// <summary>
        /// Bytes from the port: a programming answer while conn waits for one, else status frames.
        /// </summary>
        internal void PortReceived(byte[] buf, int len)
        {
            // A nonzero WaitAnswer takes priority: conn gets the bytes even when they form a
            // status frame, and RecStat sees none of them. When neither branch applies, the bytes
            // are dropped.
            if (conn.WaitAnswer != 0)
            {
                conn.RecAnswerProg(buf, len);
            }
            else if (RecStat.IsFormStatusEnable())
            {
                RecStat.Rec(buf, len);
            }
        }

        private void ReceivedMes(object sender, RecEventArgs e)
        {
            dev.UpdDeviceData(e.StrRec);
        }

        private void UpdStat(object sender, EventArgs e)
        {
            textInfo.Text = ObjData.StrInfo;

            // Each panel is cleared, refilled and then resumed. This pairs with the SuspendLayout
            // in ClearTiles, so the tiles are laid out once per panel.
            ClearTiles(panelPartZone);
            foreach (PartZoneItem item in ObjData.listPartZone)
            {
                AddTile(panelPartZone, item.NameZone, item.StatZone, item.StatColor);
            }
            panelPartZone.ResumeLayout();

            ClearTiles(panelOut);
            foreach (OutItem item in ObjData.listOut)
            {
                AddTile(panelOut, item.NameOut, item.StrDescrOut, item.StatColor);
            }
            panelOut.ResumeLayout();

            ClearTiles(panelRf);
            foreach (RfItem item in ObjData.listRf)
            {
                // Radio tiles carry no status colour.
                AddTile(panelRf, item.NameRf, item.StrLevel, SystemColors.Control);
            }
            panelRf.ResumeLayout();
        }

        private static void ClearTiles(FlowLayoutPanel panel)
        {
            // Layout stays suspended until the caller's ResumeLayout after the new tiles are
            // added.
            panel.SuspendLayout();
            while (panel.Controls.Count > 0)
            {
                // Disposing a control removes it from its parent, so index 0 is always the next
                // tile and the loop ends when the panel is empty.
                panel.Controls[0].Dispose();
            }
        }

        private static void AddTile(FlowLayoutPanel panel, string name, string stat, Color color)
        {
            Label tile = new Label();
            // The name goes above the status, so ' зона 2' and 'нарушена' become ' зона
            // 2\r\nнарушена'.
            tile.Text = name + "\r\n" + stat;
            tile.BackColor = color;
            tile.BorderStyle = BorderStyle.FixedSingle;
            tile.TextAlign = ContentAlignment.MiddleCenter;
            tile.Size = new Size(130, 70);
            panel.Controls.Add(tile);
        }
    }
}

/*
 * Runs the window of a firmware update front end that exchanges fixed-size frames with a separate
 * updater process over a local named pipe, whose name is built from a port number given on the
 * command line. The constructor parses the arguments, shows the EULA from an embedded RTF
 * resource, connects through Mconn and starts SpyMupProc, which checks once a second that the
 * updater's process still exists. Accepting the EULA reads up to three messages on the UI thread;
 * the start button then sends "US" and moves reading to a background thread that calls
 * WaitReqFromMUP until a message ends the session. Each incoming frame is split into a
 * two-character command and a payload, and the window is updated through Dispatcher.Invoke
 * helpers, because reads run off the UI thread. The flags UpdateStart, UpdateEnd, AcceptClicked
 * and ConnectionIsOpened are shared by the UI thread and both worker threads, and they decide what
 * AfterProcess does on exit, including sending "WC" before the pipe is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO.Pipes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Navigation;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace mupgui
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class MainWindow : Window
    {
        //연결 객체
        private Mconn conn = null;
        /// <summary>
        /// Port number of the updater's pipe; Mconn.Connect builds the pipe name from it. It is
        /// overwritten from ArgBufInt[0] after the argument loop, which is 0 when no numeric
        /// argument was given, and only a value above zero makes the constructor connect.
        /// </summary>
        private int portn = -1;     // mup 파이프 포트번호
        /// <summary>
        /// Path of the updater executable, the second non-numeric argument. SpyMupProc starts it
        /// again with "/afterproc" arguments when the process with MupPid can no longer be found.
        /// </summary>
        private string MupExe = "";
        /// <summary>
        /// First non-numeric argument. In normal use this is the program's own path, because
        /// GetCommandLineArgs lists that first. It is only logged.
        /// </summary>
        private string MyExe = "";
        /// <summary>
        /// Process id of the updater, the second numeric argument. SpyMupProc looks it up every
        /// second and treats a failed lookup as the updater having exited.
        /// </summary>
        private int MupPid = -1;
        /// <summary>
        /// Scratch slots for numeric arguments in the order they appear; only indexes 0 and 1 are
        /// read after parsing.
        /// </summary>
        private int[] ArgBufInt = new int[10];
        /// <summary>
        /// Scratch slots for non-numeric arguments in the order they appear; only indexes 0 and 1
        /// are read after parsing.
        /// </summary>
        private string[] ArgBufStr = new string[10];
        /// <summary>
        /// While this is null, LogOutMessage drops messages and LogErrorMessage shows them in a
        /// message box instead.
        /// </summary>
        private StreamWriter logFile = null;
        /// <summary>
        /// Guards logFile, because the UI thread, thr and SpyThr all write to it.
        /// </summary>
        private object logLock = new object();
        //Fw 업데이트 처리 객체
        private bool AcceptClicked = false;
        /// <summary>
        /// Set once "US" has been written to the updater. StartButton_Click sends it only while
        /// this is false, so extra clicks during an update do nothing; AfterProcess clears it
        /// again.
        /// </summary>
        private bool UpdateStart = false;       // 버튼 클릭해서 FW 업데이트 시작
        /// <summary>
        /// Set when the session is over: WaitReqFromMUP returned false, a write failed, the close
        /// button was pressed during an update, or SpyMupProc found the updater gone. While it is
        /// true, the start button exits and WaitReqFromMupProc leaves its loop.
        /// </summary>
        private bool UpdateEnd = false;          //FW 업데이트 종료 메시지 받음
        /// <summary>
        /// Tracks the pipe state. Mconn.Connect returns true and Mconn.Close returns false, so each
        /// assignment from those calls keeps it in step. AfterProcess sends "WC" only while it is
        /// true.
        /// </summary>
        private bool ConnectionIsOpened = false;    //연결 성공여부
        /// <summary>
        /// Revision from the last "NR" message whose payload was not "Failed"; the "UE" case puts
        /// it into the completion line.
        /// </summary>
        private string UpdatedRevision = "";
        /// <summary>
        /// Last progress percentage. It is written by the update thread and read by
        /// ProgressBarProc, so it is volatile and each thread sees the other's latest write.
        /// </summary>
        private volatile int ProgValue = 0;
        /// <summary>
        /// Drive count from a "DC" message. Above 1, DisplayProgressBar splits the bar into one
        /// share per drive.
        /// </summary>
        private int TotalDevCout = 0;
        /// <summary>
        /// Number of "NR" messages seen, including "Failed" ones. DisplayProgressBar uses it as the
        /// number of drives already finished.
        /// </summary>
        private int TreatedDevCount = 0;
        //스레드 객체
        public Thread SpyThr;
        /// <summary>
        /// Background thread running WaitReqFromMupProc. StartButton_Click creates it and
        /// CloseButton_Click aborts it if it is still alive.
        /// </summary>
        public Thread thr;
        /// <summary>
        /// Loop condition shared by WaitReqFromMupProc and SpyMupProc. CloseButton_Click and
        /// AfterProcess clear it so both loops end at their next check.
        /// </summary>
        public bool ThreadLoop = true;
        //GUI 디자인하기위한 색상 객체
        private SolidColorBrush buttonBlue = new SolidColorBrush(Color.FromArgb(255, 6, 114, 203));
        private SolidColorBrush borderGray = new SolidColorBrush(Color.FromArgb(255, 245, 246, 247));
        /// <summary>
        /// Yellow alert background for notices: the reboot notice at the end of an update and the
        /// incompatible-drive message.
        /// </summary>
        private SolidColorBrush borderYellow = new SolidColorBrush(Color.FromArgb(255, 254, 239, 203));
        /// <summary>
        /// Red alert background, used by every DisplaySystemError branch except the
        /// incompatible-drive notice.
        /// </summary>
        private SolidColorBrush borderRed = new SolidColorBrush(Color.FromArgb(255, 255, 236, 238));
        /// <summary>
        /// Green alert background for success, both when the revision is already current and after
        /// a normal update end.
        /// </summary>
        private SolidColorBrush borderGreen = new SolidColorBrush(Color.FromArgb(255, 233, 245, 206));
        /// <summary>
        /// Text colors paired with the backgrounds: red text goes with borderRed, brown with
        /// borderYellow and the second green with borderGreen.
        /// </summary>
        private SolidColorBrush textRed = new SolidColorBrush(Color.FromArgb(255, 187, 42, 51));
        private SolidColorBrush textBrown = new SolidColorBrush(Color.FromArgb(255, 146, 84, 0));
        private SolidColorBrush textGreen1 = new SolidColorBrush(Color.FromArgb(255, 122, 168, 9));
        private SolidColorBrush textGreen2 = new SolidColorBrush(Color.FromArgb(255, 67, 111, 0));
        private bool AlertBorderSave = false;
        /* GUI 디자인하기위한 도구 */
        private double AlertBorderHeightLarge = 60.0;
        /// <summary>
        /// The large height is used only for multi-line error text in DisplaySystemError; every
        /// other alert uses this small height.
        /// </summary>
        private double AlertBorderHeightSmall = 40.0;
        /// <summary>
        /// Icon margins for the alert area. The upper margin is used with the small border and the
        /// lower margin with the large border, so the icon position follows the border height.
        /// </summary>
        private Thickness AlertImgUpper = new Thickness(31, 189, 0, 0);
        private Thickness AlertImgLower = new Thickness(31, 198, 0, 0);


        /// <summary>
        /// The steps run in a fixed order. InitializeComponent must come before DisplayEULA, which
        /// fills MsgBox. Then come the log, argument parsing, the EULA, and finally the pipe
        /// connection and the watchdog thread. A failed connection returns before SpyThr is created
        /// and leaves only the EULA on screen.
        /// </summary>
        public MainWindow()
        {
            // logFile is still null at this point, so LogOutMessage discards these first lines.
            LogOutMessage("MainWindow start\n");
            InitializeComponent();
            LogOutMessage("InitializeComponent success\n");

            string logPath = "MUP_GUI_log.txt";
            LogOutMessage("setting logPath\n");

            // Opens the log in the current working directory. StreamWriter(path) replaces any
            // earlier file of that name. From here on, every log call writes a timestamped line.
            logFile = new StreamWriter(logPath);
            string temp = String.Format("logFile get success\n");
            LogOutMessage(temp);

            /* argv[1] - 제어 소켓 포트 번호
             * argv[2] - Mup.exe의 전체 경로
             * argv[3] - Mup.exe의 Pid*/
            int ArgIntIndex = 0;
            int ArgStrIndex = 0;
            // Both slots read after the loop start at 0, so with no numeric arguments portn and
            // MupPid end up 0 and no connection is made.
            ArgBufInt[0] = ArgBufInt[1] = 0;
            temp = String.Format("ArgBufInt = {0}\n", ArgBufInt);
            LogOutMessage(temp);

            string[] args = System.Environment.GetCommandLineArgs();
            LogOutMessage("Argument Processing start\n");

            temp = String.Format("argc = {0}\n", args.Length);
            LogOutMessage(temp);
            LogOutMessage("foreach(Stirng port in args)start\n");

            // Sorts each argument by whether it parses as an int: numbers fill ArgBufInt in order
            // and everything else fills ArgBufStr. For example, {app path, 5000, updater path,
            // 4321} gives ArgBufInt {5000, 4321} and ArgBufStr {app path, updater path}, which
            // become portn, MupPid, MyExe and MupExe.
            foreach (string port in args)
            {
                temp = String.Format("args = {0}\n", port);
                LogOutMessage(temp);

                // A null entry stops parsing. The -1 values written here are later replaced by
                // whatever ArgBufInt[0] and ArgBufInt[1] hold after the loop.
                if (port == null)
                {
                    LogErrorMessage("MupWin: arg is null");
                    portn = MupPid = -1;
                    break;
                }

                /* 	- 숫자가 아니면, 실행 파일 경로
                 * 	- 숫자이면, 포트번호 또는 pid */
                if (int.TryParse(port, out ArgBufInt[ArgIntIndex]) == false)
                {
                    // TryParse writes 0 into the current int slot when it fails. That slot was
                    // already 0, or is overwritten by the next number, so the stored numbers are
                    // unchanged.
                    LogOutMessage("if(int.Tryparse(port, out ArgBufInt[i]) == false)\n");
                    /* MyExe, MupExe */
                    ArgBufStr[ArgStrIndex] = port;
                    ArgStrIndex++;
                    // Clears the next string slot, so a missing second path reads as an empty
                    // string rather than null.
                    ArgBufStr[ArgStrIndex] = "";
                    LogOutMessage("ArgBufStr[j] = port and j++\n");
                }
                else
                {
                    temp = String.Format("TryParse success\n");
                    LogOutMessage(temp);

                    ArgIntIndex++;
                    LogOutMessage("i++\n");
                    // Clears the next int slot so a missing second number reads as 0.
                    ArgBufInt[ArgIntIndex] = 0;
                }
                temp = String.Format("GetCommandLineArgs success\n");
                LogOutMessage(temp);
            }

            LogOutMessage("foreach(Stirng port in args)end\n");

            // Position within each buffer, not position on the command line, decides the meaning:
            // the first number is the port, the second the pid, the first string this program's
            // path and the second the updater path.
            portn = ArgBufInt[0];
            MyExe = ArgBufStr[0];
            MupPid = ArgBufInt[1];
            MupExe = ArgBufStr[1];

            temp = String.Format("portn is {0}\n", portn);
            LogOutMessage(temp);
            temp = String.Format("MyExe is {0}\n", MyExe);
            LogOutMessage(temp);
            temp = String.Format("MuPid is {0}\n", MupPid);
            LogOutMessage(temp);
            temp = String.Format("mupExe is {0}\n", MupExe);
            LogOutMessage(temp);

            // The EULA is shown before any connection attempt, so it is on screen even when the
            // pipe cannot be opened.
            DisplayEULA();
            temp = String.Format("DisplayEULA success\n");
            LogOutMessage(temp);

            // Only a positive port leads to a connection. Otherwise conn stays null and neither
            // the pipe nor SpyThr is created.
            if (portn > 0)
            {
                LogOutMessage("if(portn > 0)\n");
                conn = new Mconn();
                LogOutMessage("conn = new Mconn();\n");

                // Pipe 연결 시도
                try
                {
                    // Connect can block the constructor for up to five seconds while it waits for
                    // the updater's pipe to appear.
                    ConnectionIsOpened = conn.Connect(portn);
                    /* Connection Success */
                    temp = String.Format("ConnectionIsOpened {0} success\n", portn);
                    LogOutMessage(temp);
                }
                catch (Exception e)
                {
                    /* Connection Fail */
                    temp = String.Format("Connect error. {0}\n", e.Message);
                    LogErrorMessage(temp);
                    // Returning here skips creating SpyThr, so the watchdog does not run for this
                    // window.
                    return;
                }

                /* Spy Mup Proc to check update error */
                SpyThr = new Thread(new ThreadStart(SpyMupProc));
                LogOutMessage("Thread SpyThr = new Thread(new ThreadStart(SpyMupProc));\n");
                temp = String.Format("SpyThr isAlive: {0}", SpyThr.IsAlive);
                // The watchdog starts only after a successful connection, since on finding the
                // updater gone it closes and reopens conn. It is a foreground thread, so
                // AfterProcess stops it through ThreadLoop and Abort.
                SpyThr.Start();
                temp = String.Format("SpyThr.Start success\n");
                LogOutMessage(temp);
            }
            LogOutMessage("MainWindow end\n");
        }

        // 커스텀해서 만든 창의 버튼
        // 버튼 클릭시, EULA 화면을 닫고 업데이트 화면을 표시한 뒤, 업데이터의 메시지를 받음
        private void Btnaccept_Click(object sender, RoutedEventArgs e)
        {
            // Switches from the EULA to the update screen, then reads messages here on the UI
            // thread; each read blocks until a frame arrives. If WaitReqFromMUP returns false (an
            // error, an unknown command, or a terminal case such as an unchanged revision), the
            // session is marked ended and the start button then exits. Without a connection, the
            // read throws and WaitReqFromMUP shows the generic error.
            LogOutMessage("Btnaccept_Click start\n");
            // AfterProcess checks this flag to decide whether the updater must be told that the
            // window is closing. Declining the EULA never sets it.
            AcceptClicked = true;
            LogOutMessage("AcceptClicked = true;\n");

            DisableEulaDisplay();
            string temp = String.Format("DisableEulaDisplay success\n");
            LogOutMessage(temp);

            EnableInitialUpdateDisplay();
            temp = String.Format("EnableInitialUpdateDisplay success\n");
            LogOutMessage(temp);

            LogOutMessage("for (int i = 0; i < 3; i++) WaitReqFromMup\n");
            // At most three messages are handled here. Later ones are read by WaitReqFromMupProc
            // after the start button is pressed.
            for (int attempt = 0; attempt < 3; attempt++)
            {
                if (WaitReqFromMUP() == false)
                {
                    LogOutMessage("if (WaitReqFromMUP() == false)\n");
                    UpdateEnd = true;
                    LogOutMessage("UpdateEnd = true; and break\n");
                    break;
                }
            }
            temp = String.Format("Btnaccept_Click success\n");
            LogOutMessage(temp);
            LogOutMessage("Btnaccept_Click end\n");
        }

        // 커스텀해서 만든 창의 버튼
        // 버튼 클릭시, 프로그램 종료
        private void Btndecline_Click(object sender, RoutedEventArgs e)
        {
            // Closes the pipe if one exists, then closes the window. Close raises Window_Closing,
            // whose AfterProcess call skips the updater notification because AcceptClicked is
            // still false and only stops the watchdog.
            LogOutMessage("Btndecline_Click start\n");
            // With no port on the command line no pipe was opened and conn is null.
            if (conn != null)
                ConnectionIsOpened = conn.Close();
            LogOutMessage("ConnectionIsOpened = conn.Close();\n");
            this.Close();
            LogOutMessage("this.Close();\n");
            string temp = String.Format("Btndecline_Click success\n");
            LogOutMessage(temp);
            LogOutMessage("Btndecline_Click end\n");
        }

        // 버튼 클릭시, Update가 끝난 상태면, 프로그램 종료
        // Update가 끝난 상태가 아니고, StartButton으로 표시되어있을 때는, FW 업데이트 시작요청 보내고 FW 업데이트 시작
        // FW 업데이트 상태를 디스플레이 하기 위해 스레드 생성        
        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // One button has two roles chosen by the flags. Once UpdateEnd is set it exits; before
            // that, the first click starts the update. Clicks while an update is running fall
            // through both checks and do nothing.
            LogOutMessage("StartButton_Click start\n");
            if (UpdateEnd == true)
            {
                LogOutMessage("if(UpdateEnd == true)\n");
                LogOutMessage("ExitButton Click\n");
                string temp = String.Format("ExitButton Click success\n");
                LogOutMessage(temp);
                // AfterProcess sends "WC" and closes the pipe before Shutdown ends the
                // application.
                AfterProcess();
                temp = String.Format("AfterProcess success\n");
                LogOutMessage(temp);
                System.Windows.Application.Current.Shutdown();
                temp = String.Format("StartButton_Click success\n");
                LogOutMessage(temp);
                return;
            }
            if (UpdateStart == false)
            {
                LogOutMessage("if(UpdateStart == false)\n");
                LogOutMessage("StartButton Click\n");
                // Commands sent to the updater are two ANSI characters in a zero-filled 256-byte
                // frame: "US" fills bytes 0 and 1, and bytes 2 to 255 stay zero.
                string s = "US";
                LogOutMessage("String s = \"US\"\n");
                IntPtr sptr = Marshal.StringToHGlobalAnsi(s);
                LogOutMessage("IntPtr sptr = Marshal.StringToHGlobalAnsi(s);\n");
                string temp = String.Format("StringToGlobalAnsi success{0}\n", sptr);
                LogOutMessage(temp);

                // The outgoing frame has the same 256-byte size that WaitReqFromMUP expects for
                // incoming messages.
                byte[] bytes = new byte[256];
                LogOutMessage("byte[] bytes = new byte[Constants.ConnBufSize];\n");
                temp = String.Format("get new byte success{0}\n", bytes);
                LogOutMessage(temp);

                LogOutMessage("for (int i = 0; i < Constants.ConnBufSize; i++)");
                for (int i = 0; i < 256; i++)
                    bytes[i] = 0;
                // Only the characters of the command are copied, then the unmanaged copy made
                // by StringToHGlobalAnsi is freed.
                Marshal.Copy(sptr, bytes, 0, s.Length);
                Marshal.FreeHGlobal(sptr);
                LogOutMessage("Marshal.Copy(sptr, bytes, 0, s.Length);\n");
                try
                {
                    // Requires a connected conn. Any exception, including one caused by having no
                    // connection, shows the generic error and ends the session, so the next click
                    // exits.
                    conn.Write((byte[])bytes);
                    LogOutMessage("conn.Write((byte[])bytes);\n");
                    temp = String.Format("Connection write success\n");
                    LogOutMessage(temp);
                }
                catch (Exception e1)
                {
                    temp = String.Format("Connection write error. {0}\n", e1.Message);
                    LogErrorMessage(temp);
                    
                    DisplaySystemError(null);
                    LogOutMessage("DisplaySystemError(null)\n");
                    UpdateEnd = true;
                    LogOutMessage("UpdateeEnd\n");
                    return;
                }

                LogOutMessage("Notify to UPDATER: Update Start\n");
                // Set before the reader thread starts, so WaitReqFromMupProc goes straight to
                // reading instead of waiting in its 100 ms poll.
                UpdateStart = true;
                LogOutMessage("UpdateStart = true;\n");
                // The button label is empty during the update; it becomes "Exit" again when a
                // message or an error ends the session.
                ButtonChange("");
                temp = String.Format("ButtonChange success\n");
                LogOutMessage(temp);
                // Reading moves to a background thread from here, so the window keeps responding
                // while the updater reports progress. That thread changes controls only through
                // the Dispatcher helpers.
                thr = new Thread(new ThreadStart(WaitReqFromMupProc));
                LogOutMessage("Thread thr = new Thread(new ThreadStart(WaitReqFromMupProc));\n");
                temp = String.Format("get new Thread success{0}\n",thr);
                LogOutMessage(temp);
                thr.Start();
                LogOutMessage("the.Start()\n");
                LogOutMessage("if(UpdateStart == false)end\n");
            }
            LogOutMessage("StartButton_Click end\n");
        }

        /* Exit Button click event */
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // During an update, stops both loops and aborts any thread still alive before closing.
            // Window_Closing then runs AfterProcess, which still finds the pipe open and sends
            // "WC". Outside an update, it only closes the window.
            try
            {
                string temp1 = String.Format("CloseButton_Click start\n");
                LogOutMessage(temp1);
                if (UpdateStart == true && UpdateEnd == false)
                {
                    LogOutMessage("if((UpdateStart == true) && (UpdateEnd == false))\n");
                    string temp = String.Format("update display stop\n");
                    LogOutMessage(temp);
                    // Clearing ThreadLoop and setting UpdateEnd makes both loops end at their next
                    // check; Abort below is applied to whichever thread is still alive.
                    ThreadLoop = false;
                    /* stop update thread */
                    UpdateEnd = true;
                    LogOutMessage("UpdateEnd = true;\n");
                    if (thr.IsAlive == true)
                    {
                        LogOutMessage("if (thr.IsAlive == true)\n");
                        thr.Abort();
                        LogOutMessage("thr.Abort();\n");
                    }
                    if (SpyThr.IsAlive == true)
                    {
                        LogOutMessage("if (SpyThr.IsAlive == true)\n");
                        SpyThr.Abort();
                        LogOutMessage("SpyThr.Abort();\n");
                    }
                }
                temp1 = String.Format("CloseButton_Click success\n");
                LogOutMessage(temp1);
                this.Close();
                LogOutMessage("this.Close();\n");
                LogOutMessage("CloseButton_Click end\n");
            }
            catch (Exception e1)
            {
                string temp2 = String.Format("Exception {0}", e1.Message);
                LogOutMessage(temp2);
            }
        }

        /* Title Bar Drag */
        private void TitleBar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LogOutMessage("TitleBar Drag\n");
            // DragMove requires the left button to be down, so the handler returns when it is not
            // pressed.
            if (e.ButtonState != System.Windows.Input.MouseButtonState.Pressed)
                return;
            DragMove();
            string temp = String.Format("TitleBar_MouseLeftButtonDown success\n");
            LogOutMessage(temp);
        }

        //윈도우의 엑스버튼 누를때 이벤트
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close button and the decline button both call Close, which raises this event, so
            // AfterProcess runs on those paths.
            LogOutMessage("Window Closing...\n");
            string temp = String.Format("Window Closing success\n");
            LogOutMessage(temp);
            AfterProcess();
            LogOutMessage("AfterProcess\n");
        }

        /* Normal case & Abnormal case */
        private void AfterProcess()
        {
            // Cleanup for both normal and abnormal exits. If the EULA was accepted, it makes sure
            // "WC" reaches the updater over an open pipe and then closes the pipe. Unless a
            // reconnect or write fails first, it then stops the watchdog thread. Any other
            // exception is logged and ends the method.
            string temp;

            try
            {
                LogOutMessage("AfterProcess start\n");

                if (AcceptClicked == true)
                {
                    LogOutMessage("if (AcceptClicked == true)\n");
                    temp = String.Format("AcceptClicked success\n");
                    LogOutMessage(temp);

                    /* If Accept Butten Clicked, Connection is Close state */
                    if (ConnectionIsOpened == false)
                    {
                        LogOutMessage("if (ConnectionIsOpened == false)\n");
                        temp = String.Format("ConnectionIsOpened success\n");
                        LogOutMessage(temp);

                        // A closed pipe together with an ended session happens, for example, after
                        // SpyMupProc closed the pipe and could not reopen it. Here the method
                        // reconnects once so that "WC" can still be sent; if that fails, it
                        // returns at once and leaves the watchdog as it is.
                        if (UpdateEnd == true)
                        {
                            LogOutMessage("if (UpdateEnd == true)\n");

                            temp = String.Format("UpdateEnd success\n");
                            LogOutMessage(temp);

                            // Pipe 연결 시도
                            try
                            {
                                ConnectionIsOpened = conn.Connect(portn);
                                LogOutMessage("ConnectionIsOpened = conn.Connect(portn);\n");
                                temp = String.Format("ConnectionIsOpened success\n");
                                LogOutMessage(temp);
                            }
                            catch (Exception e)
                            {
                                temp = String.Format("Connect error. {0}\n", e.Message);
                                LogErrorMessage(temp);
                                return;
                            }

                            LogOutMessage("Connection to UPDATER: open\n");
                            Thread.Sleep(1);
                            LogOutMessage("Thread.Sleep(1);\n");
                        }
                        LogOutMessage("if (ConnectionIsOpened == false) end\n");
                    }
                    // if (ConnectionIsOpened == false)


                    /* Notify to UPDATER: Window Close */
                    if (ConnectionIsOpened == true)
                    {
                        LogOutMessage("if (ConnectionIsOpened == true)\n");
                        // "WC" is framed like "US" in StartButton_Click: two ANSI bytes followed
                        // by zeros up to 256 bytes.
                        string s = "WC";
                        LogOutMessage("String s = \"WC\";\n");
                        IntPtr sptr = Marshal.StringToHGlobalAnsi(s);
                        LogOutMessage("IntPtr sptr = Marshal.StringToHGlobalAnsi(s);\n");
                        temp = String.Format("StringToHGlobalAnsi success{0}\n", sptr);
                        LogOutMessage(temp);
                        byte[] bytes = new byte[256];
                        LogOutMessage("byte[] bytes = new byte[Constants.ConnBufSize];");
                        LogOutMessage("for (int i = 0; i < Constants.ConnBufSize; i++)\n");
                        for (int i = 0; i < 256; i++)
                        {
                            bytes[i] = 0;
                        }
                        Marshal.Copy(sptr, bytes, 0, s.Length);
                        Marshal.FreeHGlobal(sptr);
                        LogOutMessage("Marshal.Copy(sptr, bytes, 0, s.Length);\n");
                        try
                        {
                            conn.Write((byte[])bytes);
                            LogOutMessage("conn.Write((byte[])bytes);\n");
                            temp = String.Format("Connection write success\n");
                            LogOutMessage(temp);
                        }
                        catch (Exception e)
                        {
                            temp = String.Format("Connection write error. {0}\n", e.Message);
                            LogErrorMessage(temp);
                            UpdateEnd = true;
                            LogOutMessage("UpdateEnd = true;\n");
                            // A failed write returns before the pipe is closed and before the
                            // watchdog is stopped.
                            return;
                        }

                        LogOutMessage("Notify to UPDATER: Window Close\n");
                        try
                        {
                            // Close returns false, so this marks the connection closed. If Close
                            // throws, the flag stays true.
                            ConnectionIsOpened = conn.Close();
                            LogOutMessage("ConnectionIsOpened = conn.Close();\n");
                            temp = String.Format("ConnectionIsOpened success\n");
                            LogOutMessage(temp);
                        }
                        catch (Exception e)
                        {
                            temp = String.Format("Connection close error. {0}\n", e.Message);
                            LogErrorMessage(temp);
                        }

                        LogOutMessage("Connection to UPDATER: close\n");
                        LogOutMessage("if (ConnectionIsOpened == true)end\n");
                    }
                    // if (ConnectionIsOpened == true)

                    /* Reset Definition */
                    UpdateStart = UpdateEnd = false;
                    // With both flags cleared and the pipe closed, a later run of AfterProcess
                    // skips the reconnect and does not send "WC" again.
                    LogOutMessage("UpdateStart = UpdateEnd = false;\n");
                    LogOutMessage("if (AcceptClicked == true) end\n");
                }
                // if (AcceptClicked == true) 

                /* Close Spy Mup Thread */
                ThreadLoop = false;
                // Clearing ThreadLoop ends the watchdog loop at its next one-second check; Abort
                // stops it immediately if it is still running.
                temp = String.Format("SpyThr.IsAlive is {0}\n", SpyThr.IsAlive);
                LogOutMessage(temp);
                if (SpyThr.IsAlive == true)
                {
                    LogOutMessage("if (SpyThr.IsAlive == true)\n");
                    try
                    {
                        LogOutMessage("start SpyThr.Abort()");
                        SpyThr.Abort();
                        LogOutMessage("end SpyThr.Abort()");
                    }
                    catch (Exception e)
                    {
                        temp = String.Format("Abort error. {0}\n", e.Message);
                        LogErrorMessage(temp);
                    }
                }
                temp = String.Format("Abort success\n");
                LogOutMessage(temp);
                LogOutMessage("Afterprocess end\n");
            }
            catch (Exception e)
            {
                LogErrorMessage("Exception\n");
                temp = String.Format("AfterProcess exception error. {0}\n", e.Message);
                LogErrorMessage(temp);
            }
        }
        //hyperlink 클릭시
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the link's URI text to Process.Start, so the link opens outside this window.
            Process.Start(e.Uri.ToString());
            string temp = String.Format("Hyperlink_RequestNavigate success\n");
            LogOutMessage(temp);
        }
        
        //hyperlink 클릭시
        private void Hyperlink_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string temp;
            try
            {
                // Only checks that sender is a Hyperlink with a NavigateUri. A wrong type or a
                // missing URI throws here, is logged, and skips Process.Start. The formatted text
                // itself is overwritten on the next line.
                temp = String.Format("{0}\n", ((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString());

                temp = String.Format("Hyperlink_MouseLeftButtonDown success\n");
                LogOutMessage(temp);
            }
            catch (Exception excp)
            {
                temp = String.Format("MupWin: {0}\n", excp.Message);
                LogErrorMessage(temp);
                return;
            }
            Process.Start(((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString());
            temp = String.Format("Process.Start success{0}\n", sender);
            LogOutMessage(temp);
        }

        /* Update Display Function */
        private void WaitReqFromMupProc()
        {
            // Background loop that first prepares the progress display, then calls WaitReqFromMUP
            // once per incoming message. It stops when WaitReqFromMUP returns false, when another
            // thread sets UpdateEnd, or when ThreadLoop is cleared. UI changes go through the
            // Dispatcher helpers because this runs on thr, not the UI thread.
            try
            {
                LogOutMessage("WaitReqFromMupProc start\n");
                string ExpTimeLine = "";
                // expected time of full updation
                LogOutMessage("string ExpTimeLine = \" \"\n");
                // Clears the expected-time text and hides the notice group before the progress bar
                // appears.
                WriteTextFromOtherThread(Extime,ExpTimeLine);
                string temp = String.Format("WriteTextFromOtherThread success\n");
                LogOutMessage(temp);
                DisableNotice();
                temp = String.Format("DisableNotice success\n");
                LogOutMessage(temp);
                string AlertMsg = "Do not interrupt the procedure or change the power source.\nInterruption of the update procedure may make your system unstable.";
                LogOutMessage("setting string AlertMsg\n");
                WriteTextFromOtherThread(alertmsg, AlertMsg);
                temp = String.Format("WriteTextFromOtherThread success\n");
                LogOutMessage(temp);

                EnableProgressBar();
                temp = String.Format("EnableProgressBar success\n");
                LogOutMessage(temp);
                // The bar starts at 20% before the first "PR" value arrives; with several drives,
                // DisplayProgressBar rescales this number.
                ProgValue = 20;
                LogOutMessage("ProgValue = 20;\n");
                DisplayProgressBar(ProgValue);
                temp = String.Format("DisplayProgress success\n");
                LogOutMessage(temp);

                LogOutMessage("while (true) start\n");
                while (ThreadLoop)
                {
                    if (UpdateEnd == true)
                    {
                        LogOutMessage("if (UpdateEnd == true) and break\n");
                        break;
                    }

                    // Update 시작 버튼을 누르지 않음.
                    if (UpdateStart == false)
                    {
                        LogOutMessage("if (UpdateStart == false)\n");
                        // Polls every 100 ms until the update has been started.
                        Thread.Sleep(100);
                        LogOutMessage("Thread.Sleep(100);\n");
                    }
                    else
                    {
                        LogOutMessage("defalut UpdateEnd == true,UpdateStart == false\n");
                        // Each call blocks on one pipe read, so UpdateEnd and ThreadLoop are
                        // checked again only after a message has been handled.
                        if (WaitReqFromMUP() == false)
                        {
                            LogOutMessage("if (WaitReqFromMUP() == false)\n");
                            UpdateEnd = true;
                            LogOutMessage("UpdateEnd = true;\n");
                            LogOutMessage("FW Update end\n");
                            temp = String.Format("FW Update success\n");
                            LogOutMessage(temp);
                            break;
                        }
                    }
                }
                LogOutMessage("private void WaitReqFromMupProc() end\n");
            }
            catch (Exception e)
            {
                // Any exception is logged here before the thread ends, including the one raised
                // when CloseButton_Click aborts this thread.
                LogOutMessage("Exception WaitReqFromMupProc\n");
                string temp = String.Format("Exception {0}", e.Message);
                LogOutMessage(temp);
            }
        }

        /// <summary>
        /// Reads one 256-byte frame from the updater, splits it into a two-character command and
        /// its payload, and updates the window for that command. Returns true while more messages
        /// are expected (CR with a different revision, NR, PR, CP, DC). Returns false when the
        /// session is over or broken: a read or parse error, an unchanged revision, UE, ER or an
        /// unknown command. Both callers stop reading on false and set UpdateEnd.
        /// </summary>
        private bool WaitReqFromMUP()
        {
            LogOutMessage("WaitReqFromMUP() start\n");
            byte[] bytes = new byte[256];
            LogOutMessage("byte[] bytes = new byte[Constants.ConnBufSize];\n");
            string Fwcmd = "";
            string Fwtext = "";
            string CrRev = "";
            string CrRevLine = "";
            string NewRevLine = "";
            string ExpRevLine = "";
            string NoticeLine = "";
            string ExpTimeLine = "";
            string logPath;

            // Marshal.SizeOf of a byte is 1, so size is 256 and tptr has room for the whole frame.
            int size = Marshal.SizeOf(bytes[0]) * bytes.Length;
            LogOutMessage("int size = Marshal.SizeOf(bytes[0]) * bytes.Length;\n");
            IntPtr tptr = Marshal.AllocHGlobal(size);
            LogOutMessage("IntPtr tptr = Marshal.AllocHGlobal(size);\n");
            string temp = String.Format("tptr size {0}\n", tptr);
            LogOutMessage(temp);
            bool ret = true;

            // 읽어올 메시지는 256바이트 모두 널로 시작하도록 초기화 
            // read는 Pipe 반대쪽에서 보낸 데이터를 256바이트 읽어옴 
            // read하기 전에 null로 채우는 이유는? 반대쪽에서 보낸 데이터들이 모두 유일한지 여부를 확신할 수 없기 때문.
            LogOutMessage("for (int i = 0; i < Constants.ConnBufSize; i++)\n");
            for (int i = 0; i < 256; i++)
                bytes[i] = 0;
            temp = String.Format("ConnBufSize {0}\n", 256);
            LogOutMessage(temp);
            try
            {
                // Blocks until the updater writes. A pipe Read can return fewer bytes than asked
                // for, and returns 0 when the other end has closed.
                int rsize = conn.Read((byte[])bytes);
                LogOutMessage("rsize = conn.Read((byte[])bytes);\n");
                temp = String.Format("Connection read success\n");
                LogOutMessage(temp);

                // Any read shorter than 256 bytes counts as a broken connection, so each message
                // has to arrive as one complete frame.
                if (rsize != bytes.Length)
                {
                    LogOutMessage("if (rsize != bytes.Length)\n");
                    // 읽어오는 데이터의 size가 다름.(오류)
                    LogOutMessage("Fail to read from UPDATER notify\n");
                    /* UPDATER 연결에 문제 생김 */
                    DisplaySystemError(null);
                    LogOutMessage("DisplaySystemError(null);\n");
                    Marshal.FreeHGlobal(tptr);
                    return false;
                }
            }
            catch (Exception e)
            {// 연결 실패
                temp = String.Format("Connection read error. {0}\n", e.Message);
                LogOutMessage(temp);

                /* UPDATER 연결에 문제 생김 */
                DisplaySystemError(null);
                LogOutMessage("DisplaySystemError(null);\n");
                Marshal.FreeHGlobal(tptr);
                    return false;
            }

            /* Data parsing */
            try
            {
                // The frame is copied to unmanaged memory so that PtrToStringUni can decode it as
                // UTF-16 up to the first null character. Incoming frames therefore use two bytes
                // per character, unlike the ANSI commands this window sends.
                Marshal.Copy(bytes, 0, tptr, bytes.Length);
                LogOutMessage("Marshal.Copy(bytes, 0, tptr, bytes.Length);\n");
                Fwtext = Marshal.PtrToStringUni(tptr);
                // Copies the data from an unmanaged memory pointer to a managed unicode string
                // tptr -> Fwtext
                Fwcmd = Fwtext;
                // command type
                LogOutMessage("Fwcmd = Fwtext = Marshal.PtrToStringUni(tptr);\n");
                temp = String.Format("get Marshall and parse data success{0}\n",Fwtext);
                LogOutMessage(temp);

                // The first two characters are the command and the rest is the payload: for the
                // text "PR45", Fwcmd becomes "PR" and Fwtext "45". A message of two characters or
                // fewer has no payload and is treated as a protocol error.
                if (Fwcmd.Length > 2)
                {
                    LogOutMessage("if (Fwcmd.Length > 2)\n");
                    Fwcmd = Fwcmd.Remove(2);
                    LogOutMessage("Fwcmd = Fwcmd.Remove(2);\n");
                    Fwtext = Fwtext.Remove(0, 2);
                    LogOutMessage("Fwtext = Fwtext.Remove(0, 2);\n");
                }
                else
                {
                    LogOutMessage("defalut (Fwcmd.Length > 2)\n");
                    temp = String.Format("Notify from UPDATER: invalid read data = {0}\n", Fwtext);
                    LogOutMessage(temp);

                    /* 프로토콜 오류 */
                    DisplaySystemError(null);
                    LogOutMessage("DisplaySystemError(null);\n");
                    Marshal.FreeHGlobal(tptr);
                    return false;
                }
            }
            catch (Exception e)
            {// Marshall copy error
                temp = String.Format("Marshall memory error. {0}\n", e.Message);
                LogOutMessage(temp);
                /* Marshal system error */
                DisplaySystemError(null);
                LogOutMessage("DisplaySystemError(null);\n");
                Marshal.FreeHGlobal(tptr);
                return false;
            }

            LogOutMessage("switch (Fwcmd) start\n");
            switch (Fwcmd)
            {
                /* CR & NR */
                case "CR":  // current revision
                    LogOutMessage("case \"CR\" start\n");
                    // A CR payload holds two 8-character revisions. For "abcdefgh12345678", CrRev
                    // is "abcdefgh" and Fwtext is left as "12345678". A payload shorter than 8
                    // characters makes Remove throw ArgumentOutOfRangeException, which passes to
                    // the caller.
                    CrRev = Fwtext.Remove(8);
                    // GUI 화면에서 Current version 필드에 표시할 펌웨어 리비젼 문자열 가져옴
                    LogOutMessage("CrRev = Fwtext.Remove(Constants.FwRevSize);\n");
                    CrRevLine = String.Format("Current version: ");
                    LogOutMessage("CrRevLine = String.Format(\"Current version: \");\n");
                    Fwtext = Fwtext.Remove(0, 8);
                    // GUI 화면에서 New version 필드에 표시할 새 펌웨어 리비젼 문자열 가져옴
                    LogOutMessage("Fwtext = Fwtext.Remove(0, Constants.FwRevSize);\n");
                    NewRevLine = String.Format("New version: ");
                    LogOutMessage("NewRevLine = String.Format(\"New version: \");\n");

                    /* The latest FW revision is running already, finish updation. */
                    int cmpval = -1;
                    try
                    {
                        // String.Compare is culture-sensitive here and is only checked for
                        // equality; zero means the drive already runs the offered revision.
                        cmpval = String.Compare(CrRev, Fwtext);
                        temp = String.Format("VersionCompare success\n");
                        LogOutMessage(temp);
                    }
                    catch (Exception e)
                    {
                        temp = String.Format("Error Revision get error. {0}\n", e.Message);
                        LogOutMessage(temp);
                        DisplaySystemError(null);
                        LogOutMessage("DisplaySystemError(null);\n");
                        Marshal.FreeHGlobal(tptr);
                        return false;
                    }
                    // Equal revisions end the session at once. The green success notice, both
                    // version fields and the check mark are shown, the button becomes Exit, and
                    // false is returned, so no update is started.
                    if (cmpval == 0)
                    {
                        LogOutMessage("if (VersionCompare == 0)\n");
                        temp = String.Format("Notify from UPDATER: Same FW revision = {0}\n", Fwtext);
                        LogOutMessage(temp);
                        ExpRevLine = String.Format("You've updated to version {0}", Fwtext);
                        LogOutMessage("ExpRevLine success\n");
                        NoticeLine = String.Format("The latest SSD firmware has been successfully updated and installed.");
                        LogOutMessage("NoticeLine success\n");
                        
                        EnableBorderFromOtherThread(alertborder, borderGreen,AlertBorderHeightSmall, -1);
                        LogOutMessage("EnableBorderFromOtherThread(alertborder, borderGreen, AlertBorderHeightSmall, -1);\n");
                        EnableTbFromOtherThread(alertmsg, NoticeLine, textGreen2);
                        LogOutMessage("EnableTbFromOtherThread(alertmsg, NoticeLine, textGreen2);\n");
                        DisableImageFromOtherThread(alertntc);
                        LogOutMessage("DisableImageFromOtherThread(alertntc);\n");

                        EnableImageFromOtherThread(alertinfo,AlertImgUpper);
                        LogOutMessage("EnableImageFromOtherThread(alertinfo, AlertImgUpper);\n");
                        AlertBorderSave = true;
                        LogOutMessage("AlertBorderSave = true; \n");
                        // set version
                        WriteTextFromOtherThread(Curvertext, CrRevLine);
                        LogOutMessage("WriteTextFromOtherThread(Curvertext, CrRevLine);\n");
                        WriteTextFromOtherThread(Curver, CrRev);
                        LogOutMessage("WriteTextFromOtherThread(Curvertext, CrRevLine);\n");
                        WriteTextFromOtherThread(Newvertext, NewRevLine);
                        LogOutMessage("WriteTextFromOtherThread(Newvertext, NewRevLine);\n");
                        WriteTextFromOtherThread(Newver, Fwtext);
                        LogOutMessage("WriteTextFromOtherThread(Newver, Fwtext);\n");
                        WriteTextFromOtherThread(Expver, ExpRevLine);
                        LogOutMessage("WriteTextFromOtherThread(Expver, ExpRevLine);\n");
                        DisableImageFromOtherThread(download);
                        LogOutMessage("DisableImageFromOtherThread(download);\n");
                        EnableImageFromOtherThread(Taskcheck);
                        LogOutMessage("EnableImageFromOtherThread(Taskcheck);\n");
                        DisableNotice();
                        LogOutMessage("DisableNotice();\n");
                        ButtonChange("Exit");
                        LogOutMessage("ButtonChange(\"Exit\");\n");
                        EnableButton(close);
                        LogOutMessage("EnableButton(close);\n");
                        ret = false;
                        LogOutMessage("ret = false; and break\n");
                        LogOutMessage("if (VersionCompare == 0) end\n");
                        break;
                    }
                    // set version
                    ExpRevLine = String.Format("Update to version {0}", Fwtext);
                    // Expected => Ex
                    LogOutMessage("ExpRevLine = String.Format(\"Update to version {0}\", Fwtext);\n");
                    // For a different revision, the version fields are filled, the download icon
                    // is shown, and true is returned so the caller keeps reading. Passing nulls
                    // here only makes Extime visible without changing its text or color.
                    EnableTbFromOtherThread(Extime, null, null);
                    LogOutMessage("EnableTbFromOtherThread(Extime, null, null);\n");
                    WriteTextFromOtherThread(Curvertext, CrRevLine);
                    LogOutMessage("WriteTextFromOtherThread(Curvertext, CrRevLine);\n");
                    WriteTextFromOtherThread(Curver, CrRev);
                    LogOutMessage("WriteTextFromOtherThread(Curver, CrRev);\n");
                    WriteTextFromOtherThread(Newvertext, NewRevLine);
                    LogOutMessage("WriteTextFromOtherThread(Newvertext, NewRevLine);\n");
                    WriteTextFromOtherThread(Newver, Fwtext);
                    LogOutMessage("WriteTextFromOtherThread(Newver, Fwtext);\n");
                    WriteTextFromOtherThread(Expver, ExpRevLine);
                    LogOutMessage("WriteTextFromOtherThread(Expver, ExpRevLine);\n");

                    temp = String.Format("Notify from UPDATER: current FW revision = {0}\n", CrRev);
                    LogOutMessage(temp);
                    
                    EnableImageFromOtherThread(download);
                    LogOutMessage("EnableImageFromOtherThread(download);\n");
                    LogOutMessage("case \"CR\" end\n");
                    break;
                case "NR": // New revision
                    LogOutMessage("case \"NR\" start\n");
                    temp = String.Format("Notify from UPDATER: New FW revision = {0}\n", Fwtext);
                    LogOutMessage(temp);
                    LogOutMessage("switch(Fwtext)start\n");
                    // NR reports the result for one drive. The payload "Failed" changes no text;
                    // any other payload is taken as the new revision.
                    switch (Fwtext)
                    {
                        case "Failed": //Failed to update revision,
                            LogOutMessage("case \"Failed\"and switch(Fwtext) end \n");
                            break;
                        default:
                            LogOutMessage("defalut case \"Failed\"\n");
                            NewRevLine = String.Format("New version: ");
                            LogOutMessage("NewRevLine = String.Format(\"New version: \");\n");
                            UpdatedRevision = Fwtext;
                            LogOutMessage("UpdatedRevision = Fwtext;\n");

                            // CrRev, CrRevLine and ExpTimeLine are locals that are still empty in
                            // this case, so these writes clear the current-version line and the
                            // expected-time text while the new revision is shown.
                            WriteTextFromOtherThread(Curvertext, CrRevLine);
                            LogOutMessage("WriteTextFromOtherThread(Curvertext, CrRevLine);\n");
                            WriteTextFromOtherThread(Curver, CrRev);
                            LogOutMessage("WriteTextFromOtherThread(Curver, CrRev);\n");
                            WriteTextFromOtherThread(Newvertext, NewRevLine);
                            LogOutMessage("WriteTextFromOtherThread(Newvertext, NewRevLine);\n");
                            WriteTextFromOtherThread(Newver, Fwtext);
                            LogOutMessage("WriteTextFromOtherThread(Newver, Fwtext);\n");
                            WriteTextFromOtherThread(Extime, ExpTimeLine);
                            LogOutMessage("WriteTextFromOtherThread(Extime, ExpTimeLine); and break\n");
                            LogOutMessage("switch(Fwtext) end\n");
                            break;
                    }
                    // Counted for every NR, including "Failed", so the per-drive offset in
                    // DisplayProgressBar advances once per drive report.
                    TreatedDevCount++;
                    LogOutMessage("TreatedDevCount++;\n");
                    LogOutMessage("case \"NR\" end\n");
                    break;

                /* Update End */
                case "UE": // updation end
                    LogOutMessage("case \"UE\" start\n");
                    // UE sets the bar to 100%, which DisplayProgressBar shows unscaled even when
                    // there are several drives.
                    ProgValue = 100;
                    LogOutMessage("ProgValue = 100;\n");

                    DisplayProgressBar(ProgValue);
                    LogOutMessage("DisplayProgressBar(ProgValue);\n");
                    ExpRevLine = String.Format("You've updated to version {0}", UpdatedRevision);
                    LogOutMessage("ExpRevLine = String.Format(\"You've updated to version {0}\", UpdatedRevision);\n");
                    WriteTextFromOtherThread(Expver, ExpRevLine);
                    LogOutMessage("WriteTextFromOtherThread(Expver, ExpRevLine);\n");
                    DisableImageFromOtherThread(download);
                    LogOutMessage("DisableImageFromOtherThread(download);\n");
                    EnableImageFromOtherThread(Taskcheck);
                    LogOutMessage("EnableImageFromOtherThread(Taskcheck);\n");

                    LogOutMessage("switch(Fwtext)start\n");
                    switch (Fwtext)
                    {
                        /* On boot update, system reboot */
                        case "1602":
                            // The payload "1602" selects the reboot notice with the yellow border
                            // and the notice icon; any other payload gets the green success
                            // notice.
                            LogOutMessage("case \"1602\"\n");
                            temp = String.Format("Notify from UPDATER: Update End, Reboot request\n");
                            LogOutMessage(temp);

                            NoticeLine = String.Format("The new SSD firmware will take effect on the next system reboot.");
                            LogOutMessage("NoticeLine = String.Format(\"The new SSD firmware will take effect on the next system reboot.\");\n");

                            EnableBorderFromOtherThread(alertborder, borderYellow, AlertBorderHeightSmall, -1);
                            LogOutMessage("EnableBorderFromOtherThread(alertborder, borderYellow, AlertBorderHeightSmall, -1);\n");
                            EnableTbFromOtherThread(alertmsg, NoticeLine, textBrown);
                            LogOutMessage("EnableTbFromOtherThread(alertmsg, NoticeLine, textBrown);\n");
                            DisableImageFromOtherThread(alertinfo);
                            LogOutMessage("DisableImageFromOtherThread(alertinfo);\n");
                            EnableImageFromOtherThread(alertntc, AlertImgUpper);
                            LogOutMessage("EnableImageFromOtherThread(alertntc, AlertImgUpper);\n");
                            LogOutMessage("switch(Fwtext) end\n");
                            break;

                        default:
                            LogOutMessage("defalut case \"1602\"\n");
                            temp = String.Format("Notify from UPDATER: Update End\n");
                            LogOutMessage(temp);
                            NoticeLine = String.Format("The latest SSD firmware has been successfully updated and installed.");
                            LogOutMessage("NoticeLine = String.Format(\"The latest SSD firmware has been successfully updated and installed.\");\n");
                            temp = String.Format("The latest SSD firmware has been successfully updated and installed\n");
                            LogOutMessage(temp);
                            
                            EnableBorderFromOtherThread(alertborder, borderGreen, AlertBorderHeightSmall, -1);
                            LogOutMessage("EnableBorderFromOtherThread(alertborder, borderGreen, AlertBorderHeightSmall, -1);\n");
                            EnableTbFromOtherThread(alertmsg, NoticeLine, textGreen2);
                            LogOutMessage("EnableTbFromOtherThread(alertmsg, NoticeLine, textGreen2);\n");
                            DisableImageFromOtherThread(alertntc);
                            LogOutMessage("LogOutMessage(\"EnableTbFromOtherThread(alertmsg, NoticeLine, textGreen2);\n\");\n");

                            EnableImageFromOtherThread(alertinfo, AlertImgUpper);
                            LogOutMessage("EnableImageFromOtherThread(alertinfo, AlertImgUpper);\n");
                            LogOutMessage("switch(Fwtext) end\n");
                            break;
                    }
                    // Every UE outcome ends the same way: the bar is hidden, the button turns into
                    // Exit, the close button is enabled, and false is returned.
                    DisableProgressBar();
                    LogOutMessage("DisableProgressBar();\n");
                    ButtonChange("Exit");
                    LogOutMessage("ButtonChange(\"Exit\");\n");
                    EnableButton(close);
                    LogOutMessage("EnableButton(close);\n");
                    ret = false;
                    LogOutMessage("ret = false;\n");
                    LogOutMessage("case \"UE\" end\n");
                    break;

                case "ER":
                    LogOutMessage("case \"ER\" start\n");
                    temp = String.Format("Notify from UPDATER: Update Error Occoured\n{0}\n", Fwtext);
                    LogOutMessage(temp);
                    try
                    {/* unsupported drive 에러가 났을 때는, 새로운 펌웨어 업데이트 정보 표시 안함. */
                        // The incompatible-drive message is matched by its exact text and blanks
                        // the New version label too. Any other error keeps the label and blanks
                        // only its value.
                        if (String.Compare(Fwtext, "The firmware cannot be installed as it is not compatible with your SSD.") == 0)
                        {
                            LogOutMessage("if (string.Compare(Fwtext, \"The firmware cannot be installed as it is not compatible with your SSD.\") == 0)\n");
                            WriteTextFromOtherThread(Newvertext, "");
                            LogOutMessage("WriteTextFromOtherThread(Newvertext, \"\");\n");
                            WriteTextFromOtherThread(Newver, "");
                            LogOutMessage("WriteTextFromOtherThread(Newver, \"\");\n");
                        }
                        else
                        {
                            LogOutMessage("not match \"The firmware cannot be installed as it is not compatible with your SSD.\"\n");
                            WriteTextFromOtherThread(Newvertext, "New version: ");
                            LogOutMessage("WriteTextFromOtherThread(Newvertext, \"New version: \");\n");
                            WriteTextFromOtherThread(Newver, "");
                            LogOutMessage("WriteTextFromOtherThread(Newver, \"\");\n");
                        }


                        temp = String.Format("Error Message get success\n");
                        LogOutMessage(temp);
                    }
                    catch (Exception e)
                    {
                        temp = String.Format("Error Message get error. {0}\n", e.Message);
                        LogOutMessage(temp);
                       
                        WriteTextFromOtherThread(Newver, "");
                        LogOutMessage("WriteTextFromOtherThread(Newver, \"\");\n");
                    }
                    // The expected version, the time text and both status icons are cleared before
                    // the error itself is shown.
                    WriteTextFromOtherThread(Expver, "");
                    LogOutMessage("WriteTextFromOtherThread(Expver, \"\");\n");
                    WriteTextFromOtherThread(Extime, "");
                    LogOutMessage("WriteTextFromOtherThread(Extime, \"\");\n");
                    DisableImageFromOtherThread(download);
                    LogOutMessage("DisableImageFromOtherThread(download);\n");
                    DisableImageFromOtherThread(Taskcheck);
                    LogOutMessage("DisableImageFromOtherThread(Taskcheck);\n");
                    DisableNotice();
                    LogOutMessage("DisableNotice();\n");

                    // Display error message from UPDATER
                    DisplaySystemError(Fwtext);
                    LogOutMessage("DisplaySystemError(Fwtext);\n");
                    AlertBorderSave = true;
                    LogOutMessage("AlertBorderSave = true;\n");
                    // DisplaySystemError has already turned the start button into Exit. The close
                    // button is enabled as well, and false ends the session.
                    EnableButton(close);
                    LogOutMessage("EnableButton(close);\n");
                    ret = false;
                    LogOutMessage("case \"ER\" end\n");
                    break;

                case "PR": // progess value
                    LogOutMessage("case \"PR\" start\n");
                    // The progress value must parse as an int. A bad value is logged and the bar
                    // keeps its last state, but the session goes on.
                    var value = 0;
                    if (int.TryParse(Fwtext, out value) == true)
                    {
                        LogOutMessage("if (int.TryParse(Fwtext, out value) == true)\n");
                        ProgValue = value;
                        DisplayProgressBar(ProgValue);
                        LogOutMessage("DisplayProgressBar(ProgValue);\n");
                        LogOutMessage("case \"PR\" end\n");
                    }
                    else
                    {
                        LogOutMessage("if (int.TryParse(Fwtext, out value) == false)\n");
                        temp = String.Format("Wrong Progress Value = {0}\n", Fwtext);
                        LogOutMessage(temp);
                        LogOutMessage("case \"PR\" end\n");
                    }
                    break;

                /* Current path name of updater */
                case "CP": // Current path
                    LogOutMessage("case \"CP\" start\n");
                    // The constructor already opens a log, so this branch runs only if logFile is
                    // null at this point. The log then goes to MUP_GUI_log.txt in the directory
                    // sent by the updater, and a failure to open it is shown in a message box.
                    if (logFile == null)
                    {
                        LogOutMessage("if (logFile == null)\n");
                        logPath = Fwtext + "\\MUP_GUI_log.txt";
                        LogOutMessage("logPath = Fwtext + \"\\MUP_GUI_log.txt\";\n");
                        try
                        {
                            logFile = new StreamWriter(logPath);
                            LogOutMessage("logFile = new StreamWriter(logPath);\n");
                            temp = String.Format("logFile get success\n");
                            LogOutMessage(temp);
                        }
                        catch(Exception e)
                        {
                            MessageBox.Show(String.Format("{0} {1}\n", logPath, e.Message));
                        }
                        temp = String.Format("Updater's current path = {0}\n", Fwtext);
                        LogOutMessage(temp);
                    }
                    LogOutMessage("case \"CP\" end\n");
                    break;

                /* Drive count to be updated */
                case "DC": //Drive count
                    LogOutMessage("case \"DC\" start\n");
                    // TryParse writes straight into TotalDevCout. An invalid count leaves it at 0,
                    // which makes DisplayProgressBar treat the update as a single drive.
                    if (int.TryParse(Fwtext, out TotalDevCout) == false)
                    {
                        LogOutMessage("if (int.TryParse(Fwtext, out TotalDevCout) == false)");
                        temp = String.Format("Wrong Device Count = {0}\n", Fwtext);
                        LogOutMessage(temp);
                        TotalDevCout = 0;
                        LogOutMessage("case \"DC\" end\n");
                        break;
                    }
                    LogOutMessage("if (int.TryParse(Fwtext, out TotalDevCout) == true)\n");
                    temp = String.Format("Total Drive Count = {0}\n", TotalDevCout);
                    LogOutMessage(temp);
                    LogOutMessage("case \"DC\" end\n");
                    break;

                // An unknown command ends reading, since both callers treat false as the end of
                // the session.
                default:
                    LogOutMessage("not match Fwcmd\n");
                    temp = String.Format("Notify from UPDATER: Unkown message = {0}\n", Fwtext);
                    LogOutMessage(temp);
                    ret = false;
                    break;
            }
            LogOutMessage("switch (Fwcmd) end\n");
            // Each early return above frees the unmanaged buffer itself.
            Marshal.FreeHGlobal(tptr);
            LogOutMessage("Marshal.FreeHGlobal(tptr);\n");
            temp = String.Format("device count success\n");
            LogOutMessage(temp);
            // ret starts true and is cleared only by the terminal cases above.
            return ret;
        }

        /* GUI Control */
        private void WriteTextFromOtherThread(TextBlock Tb, String s)
        {
            // Dispatcher.Invoke runs the delegate on the UI thread and waits for it to finish.
            // Worker threads can therefore call each helper, and a call from the UI thread itself
            // runs the delegate straight away.
            this.Dispatcher.Invoke(new Action(delegate
            {
                Tb.Text = s;
            }));
        }

        private void DisableImageFromOtherThread(Image img)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                // Hidden keeps the element's layout space, unlike Collapsed, so the surrounding
                // controls do not move.
                img.Visibility = Visibility.Hidden;
            }));
        }

        private void EnableImageFromOtherThread(Image img)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                img.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// The margin lets the same icon sit at AlertImgUpper or AlertImgLower to match the alert
        /// border height.
        /// </summary>
        private void EnableImageFromOtherThread(Image img, Thickness Margin)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                img.Margin = Margin;
                img.Visibility = Visibility.Visible;
            }));
        }

        private void DisableBorderFromOtherThread(Border Border)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                Border.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// The arguments are optional overrides. A null brush keeps the background, and a height or
        /// width of zero or less keeps the current size; every caller passes -1 for width.
        /// </summary>
        private void EnableBorderFromOtherThread(Border Border, SolidColorBrush Color, double Height, double Width)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                if (Color != null)
                {
                    Border.Background = Color;
                }
                if (Height > 0)
                {
                    Border.Height = Height;
                }
                if (Width > 0)
                {
                    Border.Width = Width;
                }
                Border.Visibility = Visibility.Visible;
            }));
        }

        private void DisableTbFromOtherThread(TextBlock Tb)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                Tb.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// A null text or brush leaves that property unchanged; only the visibility is always set.
        /// </summary>
        private void EnableTbFromOtherThread(TextBlock Tb, String s, SolidColorBrush Color)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                if (s != null)
                {
                    Tb.Text = s;
                }
                if (Color != null)
                {
                    Tb.Foreground = Color;
                }
                Tb.Visibility = Visibility.Visible;
            }));
        }

        /* Display Error message */
        private void DisplaySystemError(String msg)
        {
            // Chooses one of four alert layouts from msg. Null or an integer string shows the
            // generic package error text (pkgerrmsg) in place of alertmsg. A message with a
            // newline gets the tall red border and the lower icon. The exact incompatible-drive
            // text gets the yellow notice, and any other single line gets the small red border.
            // Every path then hides the progress bar and turns the start button into Exit.
            DisableImageFromOtherThread(alertntc);
            DisableImageFromOtherThread(alertinfo);

            var temp = 0;
            // An integer string such as "25" is treated like null, so a numeric error code shows
            // the generic text rather than the number.
            if ((msg == null) || (int.TryParse(msg, out temp) == true))
            {
                DisableTbFromOtherThread(alertmsg);
                EnableBorderFromOtherThread(alertborder, borderRed, AlertBorderHeightSmall, -1);
                EnableImageFromOtherThread(alerterr, AlertImgUpper);
                EnableTbFromOtherThread(pkgerrmsg, null, null);
            }
            else  // for POST error [1625] {DT}{BIN = 0025, UNC = 1058982017, STP = PostLoop}
            {
                bool isNewLineExist = true;
                try {
                    // 에러 메세지가 여러줄인 경우와, 한줄만인 경우로 나눠서 처리함.
                    isNewLineExist = msg.Contains("\n");
                    LogOutMessage("NewLineIsExist success\n");
                }
                catch (Exception e)
                {
                    msg = String.Format("error message parse error. {0}\n", e.Message);
                    LogErrorMessage(msg);
                }
                if (isNewLineExist == true)
                {
                    EnableBorderFromOtherThread(alertborder, borderRed, AlertBorderHeightLarge, -1);
                    EnableImageFromOtherThread(alerterr, AlertImgLower);
                    EnableTbFromOtherThread(alertmsg, msg, textRed);
                }
                else
                {// Firmware update failed.\nThe firmware cannot be installed as it is not compatible with your SSD.
                    // Matched by exact, culture-sensitive comparison; any other wording falls to
                    // the small red layout.
                    if (String.Compare(msg, "The firmware cannot be installed as it is not compatible with your SSD.") == 0)
                    {
                        EnableBorderFromOtherThread(alertborder, borderYellow, AlertBorderHeightSmall, -1);
                        EnableImageFromOtherThread(alertntc, AlertImgUpper);
                        EnableTbFromOtherThread(alertmsg, msg, textBrown);
                    }
                    else
                    {// SMART End-to-End Data Protection is not enabled.
                        EnableBorderFromOtherThread(alertborder, borderRed, AlertBorderHeightSmall, -1);
                        EnableImageFromOtherThread(alerterr, AlertImgUpper);
                        EnableTbFromOtherThread(alertmsg, msg, textRed);
                    }
                }
            }
            DisableProgressBar();
            ButtonChange("Exit");
        }

        /// <summary>
        /// Shows the custom title bar with its icon and title, and enables its close button, which
        /// stays hidden while the EULA is displayed.
        /// </summary>
        private void EnableTitleBar()
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                TitleBar.Visibility = Visibility.Visible;
                icon.Visibility = Visibility.Visible;
                Title.Visibility = Visibility.Visible;
                close.IsEnabled = true;
                close.Visibility = Visibility.Visible;
                closeimage.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// The notice icons and texts are shown and hidden as one group. DisableNotice is used when
        /// the update starts and again when it ends or fails.
        /// </summary>
        private void EnableNotice()
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                noticeAdapter.Visibility = Visibility.Visible;
                noticeFolder.Visibility = Visibility.Visible;
                noticeWindow.Visibility = Visibility.Visible;
                noticeTextPlug.Visibility = Visibility.Visible;
                noticeTextFolder.Visibility = Visibility.Visible;
                noticeTextWindow.Visibility = Visibility.Visible;
                noticeText.Visibility = Visibility.Visible;
            }));
        }

        private void DisableNotice()
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                noticeAdapter.Visibility = Visibility.Hidden;
                noticeFolder.Visibility = Visibility.Hidden;
                noticeWindow.Visibility = Visibility.Hidden;
                noticeTextPlug.Visibility = Visibility.Hidden;
                noticeTextFolder.Visibility = Visibility.Hidden;
                noticeTextWindow.Visibility = Visibility.Hidden;
                noticeText.Visibility = Visibility.Hidden;
            }));
        }

        private void EnableProgressBar()
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                ProgressBackBorder.Visibility = Visibility.Visible;
                ProgressForeBorder.Visibility = Visibility.Visible;
                ProgressValue.Visibility = Visibility.Visible;
            }));
        }

        private void DisableProgressBar()
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                ProgressBackBorder.Visibility = Visibility.Hidden;
                ProgressForeBorder.Visibility = Visibility.Hidden;
                ProgressValue.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// With more than one drive, each drive gets an equal share of the bar, using integer
        /// division. For 3 drives, 1 already reported by NR and a raw value of 50: TValue =
        /// (100/3)*1 + 50/3 = 33 + 16 = 49. A value of exactly 100 is shown as it is, so UE fills
        /// the bar.
        /// </summary>
        private void DisplayProgressBar(int Value)
        {
            String ProgressLine;
            int TValue = Value;
            if ((TotalDevCout > 1) && (TValue != 100))
            {
                TValue = (int)((((100 / TotalDevCout) * TreatedDevCount)) + (Value / TotalDevCout));
            }
            if (TValue == 100)
            {
                ProgressLine = String.Format("{0}% Complete", TValue);
            }
            else 
            {
                // Every value below 100 gets the same remaining-time text.
                ProgressLine = String.Format("{0}% Complete (10 seconds remaining)...", TValue);
            }
            
            this.Dispatcher.Invoke(new Action(delegate
            {
                // The filled width is the back width less 1.5, scaled by the percentage: with a
                // back width of 301.5, 49% gives 147.
                double pronum = (ProgressBackBorder.Width - 1.5) / 100.0 * TValue;
                ProgressForeBorder.Width = pronum;
                ProgressValue.Text = ProgressLine;
            }));
            var msg = String.Format("Progress Value = {0}\n", ProgressLine);
            // Logged through LogErrorMessage, so while no log file is open, each progress update
            // shows a message box.
            LogErrorMessage(msg);
        }

        /// <summary>
        /// Every 100 ms, if ProgValue has not changed since the last pass and is below 97, this
        /// adds 3 and redraws. It stops once ProgValue exceeds 99. Starting from 20 with no other
        /// writer, the values run 20, 23, 26 up to 98; there growth stops, because 98 is not below
        /// 97, and the loop keeps redrawing until another thread writes 100.
        /// </summary>
        private void ProgressBarProc()
        {
            int ProValue = 0;

            LogOutMessage("ProgressBar Start\n");
            while (true)
            {
                if (ProgValue > (100 - 1))
                    break;
                if ((ProgValue == ProValue) && (ProgValue < (100 - 3)))
                    ProgValue += 3;
                DisplayProgressBar(ProgValue);
                ProValue = ProgValue;
                Thread.Sleep(100);
            }
            LogOutMessage("ProgressBar End\n");
        }

        /* Closed Mup Proc! */
        private void SpyMupProc()
        {
            // Once a second, looks up MupPid; the first failed lookup leads to one recovery
            // attempt and then ends the loop. Recovery closes the pipe, marks the session ended,
            // restarts MupExe with "/afterproc", shows the generic error, waits a second and
            // reconnects to the same pipe name. The loop also ends when ThreadLoop is cleared.
            LogOutMessage("SpyMupProc() start\n");
            string temp;
            try
            {
                LogOutMessage("while(true)\n");
                while (ThreadLoop == true)
                {
                    try /* MUP Back-end가 돌고 있는지 확인 */
                    {
                        // GetProcessById(int processId)
                        Process hProcess = Process.GetProcessById(MupPid);
                        LogOutMessage("hProcess = Process.GetProcessById(MupPid);\n");
                        temp = String.Format("GetProcessById success\n");
                        LogOutMessage(temp);
                    }
                    catch (Exception e)
                    { /* Process id가 MUP Pid와 일치하지 않았음 = MUP Back이 종료되었음 */
                        // GetProcessById throws ArgumentException when no process has that id,
                        // which is how an exited updater is detected.
                        temp = String.Format("MUP Process not alive. {0}\n", e.Message);
                        LogOutMessage(temp);
                        
                        try
                        {
                            ConnectionIsOpened = conn.Close();
                            LogOutMessage("ConnectionIsOpened = conn.Close();\n");
                            temp = String.Format("Close success\n");
                            LogOutMessage(temp);
                        }
                        catch (Exception case_e)
                        {
                            temp = String.Format("Close error. {0}\n", case_e.Message);
                            LogErrorMessage(temp);
                        }
                        UpdateEnd = true;
                        LogOutMessage("UpdateEnd = true;\n");
                        LogOutMessage("Connection to UPDATER: close\n");

                        Process MyProc = Process.GetCurrentProcess();
                        LogOutMessage("var MyProc = Process.GetCurrentProcess();\n");
                        temp = String.Format("GetCurrentProcess success\n");
                        LogOutMessage(temp);
                        // The restart passes this window's port and its own process id: for port
                        // 5000 and process id 1234, the argument string is "/afterproc 5000 1234".
                        String MupPath = String.Format("/afterproc {0} {1}", portn, MyProc.Id);
                        LogOutMessage("String MupPath = String.Format(\"/afterproc {0} {1}\", portn, MyProc.Id);\n");

                        temp = String.Format("MyProc is {0}\n", MyProc);
                        LogOutMessage(temp);
                        temp = String.Format("MupPath is {0}\n",MupPath);
                        LogOutMessage(temp);
                        temp = String.Format("MupExe is {0}\n",MupExe);
                        LogOutMessage(temp);

                        // Process.Start throws if MupExe is empty or cannot be found. That
                        // exception leaves the loop through the outer catch and skips the error
                        // display and the reconnect.
                        Process.Start(MupExe, MupPath);
                        temp = String.Format("{0} {1}\n", MupExe, MupPath);
                        LogOutMessage(temp);

                        DisableNotice();
                        LogOutMessage("DisableNotice();\n");
                        DisplaySystemError(null);
                        LogOutMessage("DisplaySystemError(null);\n");
                        
                        // Connect runs one second after the restart and then waits up to five more
                        // seconds for the pipe.
                        Thread.Sleep(1000);
                        LogOutMessage("Thread.Sleep(1000); \n");

                        try
                        {
                            ConnectionIsOpened = conn.Connect(portn);
                            LogOutMessage("ConnectionIsOpened = conn.Connect(portn);\n");
                            temp = String.Format("ConnectionIsOpened success\n");
                            LogOutMessage(temp);
                        }
                        catch (Exception case_e)
                        {
                            temp = String.Format("Connect error. {0}\n", case_e.Message);
                            LogErrorMessage(temp);
                            break;
                        }
                        LogOutMessage("Connection to UPDATER: open\n");
                        // Whether or not the reconnect works, the watchdog stops after this single
                        // recovery. A success leaves ConnectionIsOpened true, so AfterProcess can
                        // send "WC".
                        break;
                    }
                    Thread.Sleep(1000);
                    LogOutMessage("Thread.Sleep(1000);\n");
                }
                LogOutMessage("while (true) end\n");
            }
            catch (Exception e)
            {
                LogOutMessage("Exception(3)\n");
                temp = String.Format("thread exception. {0}\n",e.Message);
                LogErrorMessage(temp);
            }
            LogOutMessage("SpyMupProc End\n");
        }

        /* 버튼 enable 설정 */
        private void EnableButton(Button btn)
        {
            // Enabling a button also makes it visible; DisableButton does both in reverse.
            this.Dispatcher.Invoke(new Action(delegate
            {
                btn.IsEnabled = true;
                btn.Visibility = Visibility.Visible;
            }));
        }

        private void DisableButton(Button btn)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                btn.IsEnabled = false;
                btn.Visibility = Visibility.Hidden;
            }));
        }

        /* EULA 화면 숨기기 */
        private void DisableEulaDisplay()
        {
            // Hides the EULA controls and disables both EULA buttons, so Btnaccept_Click and
            // Btndecline_Click cannot be triggered again.
            this.Dispatcher.Invoke(new Action(delegate
            {//Display off
             /* EULA 화면 만들 때 사용된 객체들을 보여주지 않음. 종료함. */
                Dlogo.Visibility = Visibility.Hidden;
                Titletext.Visibility = Visibility.Hidden;
                MsgBox.Visibility = Visibility.Hidden;
                Btnaccept.IsEnabled = false;
                Btnaccept.Visibility = Visibility.Hidden;
                Btndecline.IsEnabled = false;
                Btndecline.Visibility = Visibility.Hidden;
            }));
        }

        /* 업데이트 화면 표시 */
        private void EnableInitialUpdateDisplay()
        {
            // Runs on the UI thread, called from Btnaccept_Click, so the nested EnableTitleBar,
            // EnableNotice and EnableButton Invoke calls execute at once instead of waiting in the
            // dispatcher queue.
            this.Dispatcher.Invoke(new Action(delegate
            {
                /* Title box를 Main window에서 보여줌 */
                EnableTitleBar();
                /* Right Left Border 를 Main window에서 보여줌 */
                BRight.Visibility = Visibility.Visible;
                BLeft.Visibility = Visibility.Visible;
                /* GUI의 중앙에 위치하는 SSD 이미지와 펌웨어 종류를 화면에 출력 */
                SSDimage.Visibility = Visibility.Visible;
                FWType.Visibility = Visibility.Visible;
                Curvertext.Visibility = Visibility.Visible;
                /* 현재 사용되는 펌웨어 리비전을 GUI 중앙에 디스플레이 */
                Curver.Visibility = Visibility.Visible;
                /* GUI 하단의 알림 영역 설정 */ 
                alertborder.Visibility = Visibility.Visible;
                alertmsg.Visibility = Visibility.Visible;
                alertntc.Visibility = Visibility.Visible;
                /* 알림 매시지 창을 설정 */ 
                EnableNotice();
                /* Start 버튼 키기 */
                EnableButton(StartButton);
            }));
        }

        /* EULA 화면 출력 */
        private void DisplayEULA()
        {
            /* get fw update EULA binary data from MUP GUI */
            byte[] eula = Resource1.MUP_EULA;

            // The embedded RTF bytes take a round trip through a file. They are written to
            // mup_EULA.rtf in the temp folder, or in the working directory if the temp path cannot
            // be obtained. The file is then loaded into a new FlowDocument, styled, placed in
            // MsgBox and deleted.
            String tpath;
            try
            {    /* make temporary file pass */
                tpath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mup_EULA.rtf");
                String temp = String.Format("make temporary file pass success\n");
                LogOutMessage(temp);
                temp = String.Format("temporary file name is {0}\n",tpath);
                LogOutMessage(temp);
            }
            catch(Exception e)
            {
                string temp = String.Format("{0}\n",e.Message);
                LogErrorMessage(temp);
                
                tpath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "mup_EULA.rtf");
                temp = String.Format("temporary file name is {0}\n",tpath);
                LogOutMessage(temp);
            }
            
            /* check same text file and delete same text file */
            if(File.Exists(tpath))
            {
                try
                {
                    // A leftover file from an earlier run is removed first; if deletion fails,
                    // WriteAllBytes below still tries to overwrite it.
                    File.Delete(tpath);
                    String temp = String.Format("Delete success {0}\n",tpath);
                    LogOutMessage(temp);
                }
                catch(Exception e)
                {
                    string temp = String.Format("{0} {1}\n",tpath, e.Message);
                    LogErrorMessage(temp);
                }
            }

            /* write EULA data to temporary file */
            try
            {
                File.WriteAllBytes(tpath, eula);
                String temp = String.Format("WriteAllBytes success {0}\n",tpath);
                LogOutMessage(temp);
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} {1}\n", tpath, e.Message);
                LogErrorMessage(temp);
                // Without the file there is nothing to load, so MsgBox is left unchanged.
                return;
            }

            /* write text file to text box */
            System.Windows.Documents.FlowDocument document = new System.Windows.Documents.FlowDocument();
            System.Windows.Documents.TextRange range = new System.Windows.Documents.TextRange(document.ContentStart, document.ContentEnd);
            String temp2 = String.Format("make newFlowDocument and TextRange success\n");
            LogOutMessage(temp2);

            System.IO.Stream fstrm;
            try
            {
                fstrm = new System.IO.FileStream(tpath, System.IO.FileMode.Open);
                String temp = String.Format("open Stream success {0}\n",tpath);
                LogOutMessage(temp);
            }
            catch(Exception e)
            {
                string temp = String.Format("{0} {1}\n", tpath, e.Message);
                LogErrorMessage(temp);
                File.Delete(tpath);
                temp = String.Format("File Delete success {0}\n",tpath);
                LogOutMessage(temp);
                return;
            }
            
            try
            {
                // A load failure is only logged; the empty document is still styled and assigned,
                // so MsgBox ends up blank.
                range.Load(fstrm, System.Windows.DataFormats.Rtf);
                String temp = String.Format("Rtf Load success\n");
                LogOutMessage(temp);
            }
            catch(Exception e)
            {
                string temp = String.Format("{0} {1}\n", tpath, e.Message);
                LogErrorMessage(temp);
            }
            fstrm.Close();

            // Sets the font on the loaded range from a font resource in the application's own
            // assembly; LineHeight 1 sets the spacing between lines.
            range.ApplyPropertyValue(System.Windows.Documents.Inline.FontFamilyProperty, "/mupwin;component/fonts/#Roboto");
            document.LineHeight = 1;

            // Read-only, so the user can scroll and select the EULA text but cannot edit it.
            MsgBox.IsReadOnly = true;
            try
            {
                MsgBox.Document = document;
                String temp = String.Format("Document success\n");
                LogOutMessage(temp);
            }
            catch(Exception e)
            {
                string temp = String.Format("{0} {1}\n", tpath, e.Message);
                LogErrorMessage(temp);
            }

            try
            {
                // The temp file is deleted once its content is in MsgBox; the FlowDocument holds
                // the loaded text, so MsgBox keeps showing it.
                File.Delete(tpath);
                String temp = String.Format("Delete success{0}\n",tpath);
                LogOutMessage(temp);
            }
            catch(Exception e)
            {
                string temp = String.Format("{0} {1}\n", tpath, e.Message);
                LogErrorMessage(temp);
            }
        }

        /* 버튼 text 바꾸기 */
        private void ButtonChange(string str)
        {
            // Also restyles the start button with a white background and blue text on each call.
            // An empty string blanks the label during the update, and "Exit" goes with the
            // UpdateEnd check in StartButton_Click.
            this.Dispatcher.Invoke(new Action(delegate
            {
                string temp = String.Format("Button Text Change -> {0}\n", str);
                LogOutMessage(temp);
                StartButton.Background = Brushes.White;
                StartButton.Foreground = buttonBlue;
                StartButton.Content = str;
            }));
        }

        /* Log functions */
        private void LogOutMessage(string msg)
        {
            // The UI thread, the update thread and the watchdog all log, so one line is written
            // at a time.
            lock (logLock)
            {
                // A null logFile makes logging a no-op, as in the constructor before the log file
                // is opened.
                if (logFile == null)
                    return;
                DateTime t = DateTime.Now;
                // Each entry starts with the local time as year, month, day, hour, minute and
                // second digits, followed by ": ".
                string ts = t.ToString("yyyyMMddHHmmss: ");
                logFile.Write(ts);
                logFile.Write(msg);
                // Flushing after each entry writes it out at once rather than when the writer is
                // disposed.
                logFile.Flush();
            }
        }

        /// <summary>
        /// Errors fall back to a message box when there is no log file; with a log, they are
        /// written like any other line, without an error marker.
        /// </summary>
        private void LogErrorMessage(string msg)
        {
            if (logFile == null)
            {
                MessageBox.Show(msg);
                return;
            }
            LogOutMessage(msg);
        }

        /* For pipe connection b/w local and remote */
        public class Mconn
        {
            /// <summary>
            /// Holds one client stream at a time. Each Connect call replaces it with a new stream,
            /// which is how SpyMupProc and AfterProcess reopen the pipe after Close.
            /// </summary>
            NamedPipeClientStream client = null;

            public bool Connect(int port)
            {
                // The pipe name is "MupPipe" plus the port, so port 5000 gives "MupPipe5000",
                // opened on the local machine (".") for both reading and writing.
                string name = String.Format("MupPipe{0}", port);

                client = new NamedPipeClientStream(".", name, PipeDirection.InOut);
                // Connect waits up to five seconds for the updater to create the pipe; a pipe
                // that never appears throws TimeoutException, which every caller catches.
                client.Connect(5000);
                // Always true, since a failed connection throws instead of returning.
                return true;
            }

            //이벤트 종료 메시지 보낼 때 사용
            public bool Close()
            {
                // Returns false so that ConnectionIsOpened = conn.Close() marks the pipe closed.
                client.Close();
                return false;
            }

            //updater로 부터 메시지 읽을 때 사용
            public int Read(byte[] bytes)
            {
                // Passes the pipe's byte count straight through; WaitReqFromMUP decides whether it
                // is a full frame.
                return client.Read(bytes, 0, bytes.Length);
            }

            // updater로 상황에 따라 메시지 보낼 때 사용
            public int Write(byte[] bytes)
            {
                // Reports the array length, not a count from the pipe, since Stream.Write returns
                // nothing; callers ignore the result.
                client.Write(bytes, 0, bytes.Length);
                return bytes.Length;
            }
        }

    }
}

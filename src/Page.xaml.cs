/*
 * Runs a 7×7 loop-drawing puzzle. Clue digits sit in the cells, and the player colours each of the
 * 112 edge segments black, gray or white through a popup. The constructor lays out the cells and
 * segments and loads 100 question/answer line pairs from loopdata.txt. Choosing a mode in the
 * start popup calls new_puzzle, which picks one pair at random, fills in the clues and starts the
 * clock. Each colour change first calls save_undo, then a 10 ms one-shot timer runs
 * check_puzzle(1), which clears status and stops the clock once the black segments match the
 * answer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;
using System.IO;


namespace dloop
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// lrect holds the 112 clickable edge segments, and a segment's index is also its character
        /// position in the answer string. lrct is the segment last clicked, which the colour
        /// buttons recolour.
        /// </summary>
        Rectangle[] lrect, limg;
        Image[] cimg;
        Rectangle lrct;
        TextBlock[] tbox;
        /// <summary>
        /// i, j, k and cnt are class fields reused as loop counters by many methods. tr and tc are
        /// the 7 rows and 7 columns, tb the 49 cells, and undo_cnt the row of the newest undo
        /// snapshot.
        /// </summary>
        int i, j, k, lrcnt,tr,tc,offc,offr,cnt,tb,undo_cnt;
        DispatcherTimer ptime,clk;
        /// <summary>
        /// status is true while the loaded puzzle is unsolved. check_puzzle sets it, and the pause
        /// and help handlers restart the clock only while it is true.
        /// </summary>
        bool temp_flag, first_time,status,chk_undo;
        /// <summary>
        /// Each undo row stores one colour string per segment, in lrect order.
        /// </summary>
        string[,] undo_puzzle;
        string[] eque, eans;
        TimeSpan curtime;
        string que, ans, c, cur_num;
        StreamResourceInfo sri;
        StreamReader sr;
        Random ran;
        short cur_puzzle;

        public Page()
        {
            InitializeComponent();
            ptime = new DispatcherTimer();
            ptime.Interval = TimeSpan.FromMilliseconds(10);
            ptime.Tick += new EventHandler(ptime_Tick);

            clk = new DispatcherTimer();
            clk.Interval = TimeSpan.FromSeconds(1);
            clk.Tick += new EventHandler(clk_Tick);

            lrct = new Rectangle();
            // 112 segments: 8 horizontal rows of 7 plus 8 vertical columns of 7.
            lrcnt = 112;
            tr = 7;
            tc = 7;
            tb = tc*tr;
            undo_cnt = 0;
            
            lrect = new Rectangle[lrcnt];
            limg = new Rectangle[lrcnt];
            cimg = new Image[lrcnt];
            tbox = new TextBlock[tb];

            eque = new string[110];
            eans = new string[110];
            // 300 snapshot rows. save_undo fills rows 1 to 299 and shifts them down once the top
            // row is reached.
            undo_puzzle = new string[300, lrcnt];
            
            ran = new Random();

            cnt = 0;
            // Cells start at left 57, top 78 and step 43 pixels, with tbox index row*7+col. For
            // example, cell 17 (row 2, column 3) sits at left 57+3*43 = 186 and top 78+2*43 = 164.
            offr = 78;
            for (i = 0; i < tr; i++)
            {
                offc = 57;
                for (j = 0; j < tc; j++)
                {
                    tbox[cnt] = new TextBlock();
                    tbox[cnt].FontSize = 30;
                    tbox[cnt].Height = 40;
                    tbox[cnt].Width = 40;
                    tbox[cnt].SetValue(Canvas.TopProperty, Convert.ToDouble(offr));
                    tbox[cnt].SetValue(Canvas.LeftProperty, Convert.ToDouble(offc));
                    offc = offc + 43;
                    LayoutRoot.Children.Add(tbox[cnt]);
                    cnt = cnt + 1;
                }
                offr = offr + 43;
            }
            
            // Horizontal segments: the top row takes indices 0 to 6, then index 7 is skipped for a
            // vertical segment below. The other seven rows take 8 to 56 in order, so row 1 is 8 to
            // 14 and row 7 is 50 to 56.
            cnt = 0;
            offr = 76;
            for (i = 0; i<= tr; i++)
                {
                    offc = 43;
                    if (cnt == 7)
                        cnt = cnt + 1;
                    for (j = 0; j < tc; j++)
                    {
                        lrect[cnt] = new Rectangle();
                        lrect[cnt].Height = 3;
                        lrect[cnt].Width = 46;
                        lrect[cnt].Fill = new SolidColorBrush(Colors.Gray);
                        lrect[cnt].SetValue(Canvas.TopProperty, Convert.ToDouble(offr));
                        lrect[cnt].SetValue(Canvas.LeftProperty, Convert.ToDouble(offc));
                        lrect[cnt].MouseLeftButtonDown += new MouseButtonEventHandler(line_MouseLeftButtonDown);
                        lrect[cnt].MouseEnter += new MouseEventHandler(line_MouseEnter);
                        lrect[cnt].MouseLeave += new MouseEventHandler(line_MouseLeave);

                        cimg[cnt] = new Image();
                        cimg[cnt].Height = 13;
                        cimg[cnt].Width = 13;
                        cimg[cnt].Source = new BitmapImage(new Uri("crs.png", UriKind.Relative));
                        cimg[cnt].SetValue(Canvas.TopProperty, Convert.ToDouble(offr) - 5.1);
                        cimg[cnt].SetValue(Canvas.LeftProperty, Convert.ToDouble(offc) + 17);
                        ToolTipService.SetToolTip(lrect[cnt], "Click");
                        ToolTipService.SetToolTip(cimg[cnt], "Click");
                        lrect[cnt].Name = Convert.ToString(cnt);
                        offc = offc + 43;

                        LayoutRoot.Children.Add(lrect[cnt]);
                        cnt = cnt + 1;
                    }
                    offr = offr + 43;
                }

            // Vertical segments: the first one in the top row takes the skipped index 7, then cnt
            // jumps to 57. The rest of the top row is 57 to 63, and each later row takes the next
            // eight, ending at 104 to 111. Answer strings must follow this same numbering.
            cnt = 7;
            offr = 76;
            for (i = 0; i < tr; i++)
            {
                offc = 43;
                for (j = 0; j <= tc; j++)
                {
                    if (cnt == 8)
                        cnt = 57;

                    lrect[cnt] = new Rectangle();
                    lrect[cnt].Height = 46;
                    lrect[cnt].Width = 3;
                    lrect[cnt].Fill = new SolidColorBrush(Colors.Gray);
                    lrect[cnt].SetValue(Canvas.TopProperty, Convert.ToDouble(offr));
                    lrect[cnt].SetValue(Canvas.LeftProperty, Convert.ToDouble(offc));
                    lrect[cnt].MouseLeftButtonDown += new MouseButtonEventHandler(line_MouseLeftButtonDown);
                    lrect[cnt].MouseEnter += new MouseEventHandler(line_MouseEnter);
                    lrect[cnt].MouseLeave += new MouseEventHandler(line_MouseLeave);

                    cimg[cnt] = new Image();
                    cimg[cnt].Height = 13;
                    cimg[cnt].Width = 13;
                    cimg[cnt].Source = new BitmapImage(new Uri("crs.png", UriKind.Relative));
                    cimg[cnt].SetValue(Canvas.TopProperty, Convert.ToDouble(offr) + 18);
                    cimg[cnt].SetValue(Canvas.LeftProperty, Convert.ToDouble(offc) - 5.3);
                    ToolTipService.SetToolTip(lrect[cnt], "Click");
                    ToolTipService.SetToolTip(cimg[cnt], "Click");
                    
                    lrect[cnt].Name = Convert.ToString(cnt);
                    offc = offc + 43;

                    LayoutRoot.Children.Add(lrect[cnt]);
                    cnt = cnt + 1;
                }
                offr = offr + 43;
            }

            // Reads 100 line pairs, question then answer, into slots 1 to 100; slot 0 is never
            // filled. Each question needs at least 49 characters, one per cell, and each answer at
            // least 112, one per segment.
            sri = Application.GetResourceStream(new Uri("loopdata.txt", UriKind.RelativeOrAbsolute));
            sr = new StreamReader(sri.Stream);

            for (i = 1; i <= 100; i++)
            {
                eque[i] = sr.ReadLine();
                eans[i] = sr.ReadLine();
            }
            sr.Close();

            // Segments stay hidden and the start popup stays open until a mode is chosen.
            for (k = 0; k < lrcnt; k++)
                lrect[k].Visibility = Visibility.Collapsed;
            check1.Visibility = Visibility.Collapsed;
            solution1.Visibility = Visibility.Collapsed;     
            spuz.IsOpen = true;
        }
        private void line_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Rectangle).Cursor = Cursors.Arrow;
        }
        private void line_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Rectangle).Cursor = Cursors.Hand;
            // Entering any segment closes a colour popup left open by an earlier click.
            linesel.IsOpen = false;
        }
        private void line_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lrct = sender as Rectangle;
            // Places the colour popup 16 pixels up and left of the clicked segment's top-left
            // corner; lrct remembers which segment the chosen colour will go to.
            linesel.HorizontalOffset = (double)(sender as Rectangle).GetValue(Canvas.LeftProperty) - 16;
            linesel.VerticalOffset = (double)(sender as Rectangle).GetValue(Canvas.TopProperty) - 16;
            linesel.IsOpen = true;
        }
        void clk_Tick(object sender, EventArgs e)
        {
            // TimeSpan.Minutes wraps at 60 and hours are not shown, so 61 minutes 5 seconds
            // displays as 01:05.
            curtime = curtime.Add(new TimeSpan(0, 0, 1));
            clock1.Text = string.Format("{0:00}:{1:00}", curtime.Minutes, curtime.Seconds);
        }
        void ptime_Tick(object sender, EventArgs e)
        {
            // Stopped at once, so a colour click leads to one silent check about 10 ms later
            // instead of a repeating one.
            ptime.Stop();
            // Passing 1 skips the red marking; only status is needed here.
            check_puzzle(1);
            if (status == false)
            {
                clk.Stop();
                MessageBox.Show("Well Done Puzzle completed");                
            }
        }
        private void sitelink_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Rectangle).Height = (sender as Rectangle).Height + 3;
            (sender as Rectangle).Width = (sender as Rectangle).Width + 3;
        }

        private void sitelink_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Rectangle).Height = (sender as Rectangle).Height - 3;
            (sender as Rectangle).Width = (sender as Rectangle).Width - 3;
        }

        private void new1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            spuz.IsOpen = true;
        }

        private void check1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            check_puzzle(0); 
        }
        private void solution1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            save_undo();
            for (k = 0; k < lrcnt; k++)
            {
                // An answer character of '1' draws the segment black and anything else gray. The
                // snapshot taken just before lets Undo remove the shown solution.
                c = ans.Substring(k, 1);
                if (c == "1")
                    lrect[k].Fill = new SolidColorBrush(Colors.Black);
                else
                    lrect[k].Fill = new SolidColorBrush(Colors.Gray);
            }   
        }
        private void undo1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            del_undo();
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Image).Width = (sender as Image).Width + 10;
            (sender as Image).Height = (sender as Image).Height + 10;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Image).Width = (sender as Image).Width - 10;
            (sender as Image).Height = (sender as Image).Height - 10;
        }

        private void Rectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Rectangle).Width = (sender as Rectangle).Width + 5;
            (sender as Rectangle).Height = (sender as Rectangle).Height + 5;
        }

        private void Rectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Rectangle).Width = (sender as Rectangle).Width - 5;
            (sender as Rectangle).Height = (sender as Rectangle).Height - 5;
        }

        /// <summary>
        /// Handles the three colour buttons by name. It shrinks the button back by the 5 pixels
        /// Rectangle_MouseEnter added and snapshots the board before the change. Then it paints
        /// lrct, closes the popup and arms the completion check.
        /// </summary>
        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Rectangle).Width = (sender as Rectangle).Width - 5;
            (sender as Rectangle).Height = (sender as Rectangle).Height - 5;
    
            save_undo();
            if ((sender as Rectangle).Name == "brect")
                lrct.Fill = new SolidColorBrush(Colors.Black);
            if ((sender as Rectangle).Name == "wrect")
                lrct.Fill = new SolidColorBrush(Colors.White);
            if ((sender as Rectangle).Name == "grect")
                lrct.Fill = new SolidColorBrush(Colors.Gray);
            linesel.IsOpen = false;
            ptime.Start();          
        }

        private void new_puzzle()
        {
            clear_puzzle();
            // Random.Next excludes its upper bound, so cur_puzzle is 1 to 100, the slots that were
            // loaded.
            cur_puzzle = (short)ran.Next(1, 101);
            // After the reset to 0, save_undo stores the cleared board in row 1, which del_undo
            // never pops.
            undo_cnt = 0;
            save_undo();
            status = true;
            que = eque[cur_puzzle];
            ans = eans[cur_puzzle];
            for (i = 0; i < tb; i++)
            {
                c = que.Substring(i,1);
                // A '5' marks a cell with no clue; its TextBlock keeps the empty text set by
                // clear_puzzle.
                if(c != "5")
                    tbox[i].Text = c;
            }
            curtime = new TimeSpan(0, 0, 0);
            clock1.Text = string.Format("{0:00}:{1:00}", curtime.Minutes, curtime.Seconds);
            clk.Start();
        }
        private void save_undo()
        {
            // When row 299 is in use, Array.Copy treats the 2-D array as one row-major run.
            // Copying from offset lrcnt to 0 moves rows 1 to 299 down to rows 0 to 298, and the
            // new snapshot then overwrites row 299. Otherwise the count advances first, so
            // snapshots begin at row 1.
            if (undo_cnt == 299)
                Array.Copy(undo_puzzle, lrcnt, undo_puzzle, 0, 299 * lrcnt);
            else
                undo_cnt = undo_cnt + 1;
            chk_undo = false;
            // Colours are stored as Color.ToString() text, the form del_undo and check_puzzle
            // compare against.
            for (k = 0; k < lrcnt; k++)
                undo_puzzle[undo_cnt, k] = ((SolidColorBrush)lrect[k].Fill).GetValue(SolidColorBrush.ColorProperty).ToString();
        }
        private void del_undo()
        {
            // chk_undo records whether the popped snapshot differed from the board. If it did not,
            // nothing visible changed, so the method recurses to pop the next one. At undo_cnt 1
            // chk_undo stays true, which ends the recursion. Example: picking black twice on one
            // white segment stores white in row 2 and black in row 3. One Undo pops row 3
            // silently, then restores white from row 2.
            chk_undo = true;
            if(undo_cnt > 1)
            {
                cnt = 0;
                chk_undo = false;
                for (k = 0; k < lrcnt; k++)
                {
                    if(undo_puzzle[undo_cnt,k] != ((SolidColorBrush)lrect[k].Fill).GetValue(SolidColorBrush.ColorProperty).ToString())
                        chk_undo = true;
                    // Only black, white and gray are restored. An entry of any other colour, such
                    // as red left by Check, leaves that segment as it is.
                    if (Colors.Black.ToString() == undo_puzzle[undo_cnt, k])
                    {
                        lrect[k].Fill = new SolidColorBrush(Colors.Black);
                    }
                    if (Colors.White.ToString() == undo_puzzle[undo_cnt, k])
                    {
                        lrect[k].Fill = new SolidColorBrush(Colors.White);
                    }
                    if (Colors.Gray.ToString() == undo_puzzle[undo_cnt, k])
                    {
                        lrect[k].Fill = new SolidColorBrush(Colors.Gray);
                    }
                }
                undo_cnt = undo_cnt - 1;
            }
            if (chk_undo == false)
                del_undo();
        }
        /// <summary>
        /// With f equal to 0 (the Check button), wrongly decided segments are painted red. With 1,
        /// only status is computed.
        /// </summary>
        private void check_puzzle(short f)
        {
            status = false;
            for (k = 0; k < lrcnt; k++)
            {
                c = ans.Substring(k, 1);
                // White segments are undecided and never marked. A non-black segment whose answer
                // is '1', or a non-gray one whose answer is '0', counts as wrong; for example, a
                // gray segment with answer '1' turns red.
                if (((SolidColorBrush)lrect[k].Fill).GetValue(SolidColorBrush.ColorProperty).ToString() != Colors.White.ToString())
                {
                    if (((SolidColorBrush)lrect[k].Fill).GetValue(SolidColorBrush.ColorProperty).ToString() != Colors.Black.ToString() && c == "1")
                    {
                        if (f == 0)
                            lrect[k].Fill = new SolidColorBrush(Colors.Red);
                    }
                    if (((SolidColorBrush)lrect[k].Fill).GetValue(SolidColorBrush.ColorProperty).ToString() != Colors.Gray.ToString() && c == "0")
                    {
                        if (f == 0)
                            lrect[k].Fill = new SolidColorBrush(Colors.Red);
                    }
                }
                // status stays false only if every segment is black exactly where the answer has
                // '1'. Gray and white count the same here, so empty edges need not be marked to
                // finish.
                if (((SolidColorBrush)lrect[k].Fill).GetValue(SolidColorBrush.ColorProperty).ToString() == Colors.Black.ToString() || c == "1")
                {
                    if (((SolidColorBrush)lrect[k].Fill).GetValue(SolidColorBrush.ColorProperty).ToString() == Colors.Black.ToString() && c == "1") { }
                    else
                        status = true;
                }
            }
        }
        /// <summary>
        /// Resets every segment to white, unlike the gray the constructor starts them with.
        /// </summary>
        private void clear_puzzle()
        {
            for (i = 0; i < tb; i++)
                tbox[i].Text = "";
            for (i = 0; i < lrcnt; i++)
                lrect[i].Fill = new SolidColorBrush(Colors.White);
        }
        private void make_visible()
        {
            for (k = 0; k < lrcnt; k++)
                lrect[k].Visibility = Visibility.Visible;
            check1.Visibility = Visibility.Visible;
            solution1.Visibility = Visibility.Visible;
            pause1.Visibility = Visibility.Visible;
        }
        private void pracmode_Click(object sender, RoutedEventArgs e)
        {
            make_visible();
            spuz.IsOpen = false;
            new_puzzle();
        }

        /// <summary>
        /// Timed mode reuses make_visible, then hides Check, Solution and Pause again.
        /// </summary>
        private void timmode_Click(object sender, RoutedEventArgs e)
        {
            make_visible();
            check1.Visibility = Visibility.Collapsed;
            solution1.Visibility = Visibility.Collapsed;
            pause1.Visibility = Visibility.Collapsed;
            spuz.IsOpen = false;
            new_puzzle();
        }

        private void pause1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            resume.IsOpen = true;
            pause1.Visibility = Visibility.Collapsed;
            // Takes back 10 pixels per side, matching the step Image_MouseEnter and
            // Image_MouseLeave use.
            pause1.Height = pause1.Height - 10;
            pause1.Width = pause1.Width - 10;
            clk.Stop();
        }

        private void pbtn_Click(object sender, RoutedEventArgs e)
        {
            resume.IsOpen = false;
            pause1.Visibility = Visibility.Visible;
            // The clock resumes only while the puzzle is unsolved, so a finished puzzle's time
            // stays frozen.
            if (status)
                clk.Start();
        }

        private void hbtn_Click(object sender, RoutedEventArgs e)
        {
            helppop.IsOpen = false;
            help1.Visibility = Visibility.Visible;
            if (status)
                clk.Start();
        }

        private void help1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            helppop.IsOpen = true;
            help1.Visibility = Visibility.Collapsed;
            // Same 10-pixel step back as in pause1_MouseLeftButtonDown.
            help1.Height = help1.Height - 10;
            help1.Width = help1.Width - 10;
            clk.Stop();
        }

    }
}

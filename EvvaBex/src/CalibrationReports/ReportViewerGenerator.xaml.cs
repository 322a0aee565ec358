/*
 * Reads a semicolon-delimited calibration report from a folder, fills the window's labels with its
 * summary values, draws the measured and target gamma curves and a colour-temperature scatter on
 * canvases, then renders the page to PNG files. The constructor does all of this in a fixed order:
 * parse the file into allDeltaErrorData, derive allGammaPoints from its first eight rows, fill
 * labels, read the plot geometry from GammaRect, draw, and save. Any parse failure sets
 * ErrorHandler.Error_Code, logs, and makes the constructor return early with nothing drawn or
 * saved. The page is rendered twice, first with the English dictionary and then with the CN one.
 * The Loaded handler closes the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using EvvaBex.Helpers;
using System.Windows.Media.Imaging;
using Path = System.IO.Path;

namespace EvvaBex.CalibrationReports
{
    /// <summary>
    /// ReportViewerGenerator.xaml 的互動邏輯
    /// </summary>
    public partial class ReportViewerGenerator : Window
    {
        /// <summary>
        /// One entry per data row of the report, in file order; later code reads rows by fixed
        /// index, so row order carries meaning.
        /// </summary>
        private List<DeltaErrorData> allDeltaErrorData;
        /// <summary>
        /// Built from the first eight report rows; index 0 supplies the lowest brightness and index
        /// 7 the highest for the measured curve's scaling.
        /// </summary>
        private List<GammaPoint> allGammaPoints;
        /// <summary>
        /// Folder holding the report; the PNG files are written into it too.
        /// </summary>
        private string userDirectory = string.Empty;
        /// <summary>
        /// Starts as English; SaveAsImage switches it to "CN" before the second render, and the
        /// value also becomes part of each PNG file name.
        /// </summary>
        private string language = "EN";
        /// <summary>
        /// First field of the report's second line, shown on ColorModeLabel and placed in each PNG
        /// file name.
        /// </summary>
        private string colormode = string.Empty;
        /// <summary>
        /// These three defaults are replaced by GammaRect's width, left and top in the constructor
        /// before any drawing, so the plot follows the XAML layout.
        /// </summary>
        private double gammaSquareSize = 480;
        private double gammaXOffset = 36;
        private double gammaYOffset = 31.2;
        /// <summary>
        /// One point of the measured gamma curve: gray level from a row's R value, brightness from
        /// its Y value, and CCT from its colour-temperature column.
        /// </summary>
        private class GammaPoint
        {
            public double grayLevel { get; set; }
            public double brightness { get; set; }
            public int CCT { get; set; }
        }

        /// <summary>
        /// Does all of the report work here, so a caller only needs to construct the window;
        /// reportName is resolved inside path.
        /// </summary>
        public ReportViewerGenerator(string deviceName, string serialNumber, string reportName, string path)
        {
            // Must run before any named control is touched, because the labels and canvases are
            // created by it.
            InitializeComponent();

            //Presentation Bilingual
            TranslationSource.Instance.CurrentLangDict = LanguageHelper.GetResourceDictionary(language);

            //Get data
            userDirectory = path;
            // Combines the folder and the report name into the full path of the data file.
            string reportDataPath = Path.Combine(userDirectory, reportName);
            allDeltaErrorData = new List<DeltaErrorData>();
            allGammaPoints = new List<GammaPoint>();
            // A missing file leaves both lists empty and skips all labels, drawing and PNG output.
            if (!File.Exists(reportDataPath))
            {
                ErrorHandler.Error_Code = ErrorHandler.REPORT_NOT_EXIST;
                return;
            }
            // Stops on malformed data; ParseReportData has already set the error code and logged
            // the reason.
            if (!ParseReportData(reportDataPath)) return;
            DeviceNameLabel.Content = deviceName;
            DeviceSerialNumberLabel.Content = serialNumber;
            // Needs at least 19 data rows, because MeasuredResult reads rows 7, 10, 14 and 18.
            MeasuredResult();

            //Draw Gamma Curve
            gammaSquareSize = GammaRect.Width;
            // Canvas.GetLeft and GetTop return the attached position of the rectangle, so every
            // line lands inside its frame.
            gammaXOffset = Canvas.GetLeft(GammaRect);
            gammaYOffset = Canvas.GetTop(GammaRect);
            // Added first, so the grid and the red measured curve, added to the same canvas later,
            // draw over this dashed orange reference.
            DrawTargetGammaCurve(2.2, new SolidColorBrush(Color.FromRgb(255, 158, 0)));
            DrawGammaGridLine();
            DrawGammaCurve();

            //Draw GrayScale Tracking
            DrawGrayScaleTracking();

            //Generate PNG           
            SaveAsImage();
        }

        #region Regular Methods
        /// <summary>
        /// Expects the first line to be "Avg_deltaE;value;Gamma;value", the second to start with
        /// the colour mode, and each following line to hold name;R;G;B;X;Y;Z;ΔE2000;CCT. Numbers
        /// are parsed with the invariant culture, so a decimal point is needed. Returns false on
        /// the first bad field after setting REPORT_DATA_ERROR and showing dashes in the affected
        /// label.
        /// </summary>
        private bool ParseReportData(string reportDataPath)
        {
            String line = "";
            string[] strSplitBuffers;
            DeltaErrorData deltaErrorData;
            using (StreamReader sr = new StreamReader(reportDataPath))
            {
                // An empty first line becomes a single empty field, so the header check fails
                // instead of throwing.
                line = sr.ReadLine() ?? string.Empty;
                strSplitBuffers = line.Split(';');
                if (string.Compare(strSplitBuffers[0], "Avg_deltaE") == 0)
                {
                    try
                    {
                        decimal dSummaryAvgDeltaE = 0.0m;
                        // Invariant culture means "1.23" parses, while a comma-decimal value like
                        // "1,23" throws and lands in the catch below.
                        dSummaryAvgDeltaE = decimal.Parse(strSplitBuffers[1], System.Globalization.CultureInfo.InvariantCulture);
                        // Shown with two decimals and a leading space, for example 1.234 becomes "
                        // 1.23".
                        SummaryAvgDeltaE.Text = " " + dSummaryAvgDeltaE.ToString("F2");
                    }
                    catch (Exception e)
                    {
                        ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                        SummaryAvgDeltaE.Text = " ----";
                        LogManager.Log("parsed average ΔE Exception, Message = " + e.Message + ", StackTrace = " + e.StackTrace, LogManager.LogLevel.Exception);
                        return false;
                    }
                }
                else
                {
                    ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                    SummaryAvgDeltaE.Text = " ----";
                    LogManager.Log("parsed average ΔE Exception ", LogManager.LogLevel.Exception);
                    return false;
                }

                // The gamma value shares the first line with the average ΔE, in fields 2 and 3.
                if (string.Compare(strSplitBuffers[2], "Gamma") == 0)
                {
                    try
                    {
                        decimal gamma = 2.2m;
                        // The 2.2 set above is overwritten here or replaced by the catch, so it
                        // never reaches the label.
                        gamma = decimal.Parse(strSplitBuffers[3], System.Globalization.CultureInfo.InvariantCulture);
                        MeasuredGamma.Content = gamma.ToString("F2");
                    }
                    catch (Exception e)
                    {
                        ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                        MeasuredGamma.Content = "---";
                        LogManager.Log("parsed Gamma Exception, Message = " + e.Message + ", StackTrace = " + e.StackTrace, LogManager.LogLevel.Exception);
                        return false;
                    }
                }
                else
                {
                    ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                    MeasuredGamma.Content = "---";
                    LogManager.Log("parsed Gamma Exception ", LogManager.LogLevel.Exception);
                    return false;
                }
                line = sr.ReadLine() ?? string.Empty;
                strSplitBuffers = line.Split(';');
                // An empty second line yields an empty first field and fails the colour-mode check
                // below.
                colormode = strSplitBuffers[0];
                if (colormode != string.Empty)
                {
                    ColorModeLabel.Content = colormode ?? "";
                }
                else
                {
                    ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                    ColorModeLabel.Content = "----";
                    LogManager.Log("Color Mode Exception ", LogManager.LogLevel.Exception);
                    return false;
                }

                // Reads every remaining line as a data row; a blank or short line throws while
                // splitting into fields and fails the whole parse.
                while ((line = sr.ReadLine()) != null)
                {
                    try
                    {
                        strSplitBuffers = line.Split(';');
                        deltaErrorData = new DeltaErrorData();
                        deltaErrorData.ColorName = strSplitBuffers[0];
                        deltaErrorData.R = int.Parse(strSplitBuffers[1], System.Globalization.CultureInfo.InvariantCulture);
                        deltaErrorData.G = int.Parse(strSplitBuffers[2], System.Globalization.CultureInfo.InvariantCulture);
                        deltaErrorData.B = int.Parse(strSplitBuffers[3], System.Globalization.CultureInfo.InvariantCulture);
                        deltaErrorData.X = double.Parse(strSplitBuffers[4], System.Globalization.CultureInfo.InvariantCulture);
                        deltaErrorData.Y = double.Parse(strSplitBuffers[5], System.Globalization.CultureInfo.InvariantCulture);
                        deltaErrorData.Z = double.Parse(strSplitBuffers[6], System.Globalization.CultureInfo.InvariantCulture);
                        // The literal text "NaN" marks a failed measurement; it is rejected
                        // explicitly instead of being parsed to double.NaN.
                        if (string.Compare(strSplitBuffers[7], "NaN") != 0)
                        {
                            deltaErrorData.DeltaError2000 = double.Parse(strSplitBuffers[7], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                            deltaErrorData.DeltaError2000 = -1.0;
                            LogManager.Log("parsed " + deltaErrorData.ColorName + " deltaE Exception ", LogManager.LogLevel.Exception);
                            return false;
                        }
                        if (string.Compare(strSplitBuffers[8], "NaN") != 0)
                        {
                            // Parsed as int, so a fractional colour temperature such as "6500.5"
                            // throws and ends parsing through the outer catch.
                            deltaErrorData.ColorTemperature = int.Parse(strSplitBuffers[8], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                            deltaErrorData.ColorTemperature = -1;
                            LogManager.Log("parsed " + deltaErrorData.ColorName + " CCT Exception ", LogManager.LogLevel.Exception);
                            return false;
                        }
                        allDeltaErrorData.Add(deltaErrorData);
                    }
                    catch (Exception e)
                    {
                        ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                        LogManager.Log("parsed Raw data lines Exception, Message = " + e.Message + ", StackTrace = " + e.StackTrace, LogManager.LogLevel.Exception);
                        return false;
                    }
                }
            }
            // Runs only after the whole file parsed, so the gamma points always come from complete
            // rows.
            return CollectGammaPointData();
        }

        /// <summary>
        /// Copies rows 0 to 7 into allGammaPoints. With no rows it fails at once. With one to seven
        /// rows the index access throws, the catch sets REPORT_DATA_ERROR and returns false, and
        /// the points added so far stay in the list.
        /// </summary>
        private bool CollectGammaPointData()
        {
            if (allDeltaErrorData.Count <= 0)
            {
                ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                return false;
            }
            try
            {
                GammaPoint gammaPoint = new GammaPoint
                {
                    grayLevel = allDeltaErrorData[0].R,
                    brightness = allDeltaErrorData[0].Y,
                    CCT = allDeltaErrorData[0].ColorTemperature
                };
                allGammaPoints.Add(gammaPoint);

                gammaPoint = new GammaPoint
                {
                    grayLevel = allDeltaErrorData[1].R,
                    brightness = allDeltaErrorData[1].Y,
                    CCT = allDeltaErrorData[1].ColorTemperature
                };
                allGammaPoints.Add(gammaPoint);

                gammaPoint = new GammaPoint
                {
                    grayLevel = allDeltaErrorData[2].R,
                    brightness = allDeltaErrorData[2].Y,
                    CCT = allDeltaErrorData[2].ColorTemperature
                };
                allGammaPoints.Add(gammaPoint);

                gammaPoint = new GammaPoint
                {
                    grayLevel = allDeltaErrorData[3].R,
                    brightness = allDeltaErrorData[3].Y,
                    CCT = allDeltaErrorData[3].ColorTemperature
                };
                allGammaPoints.Add(gammaPoint);

                gammaPoint = new GammaPoint
                {
                    grayLevel = allDeltaErrorData[4].R,
                    brightness = allDeltaErrorData[4].Y,
                    CCT = allDeltaErrorData[4].ColorTemperature
                };
                allGammaPoints.Add(gammaPoint);

                gammaPoint = new GammaPoint
                {
                    grayLevel = allDeltaErrorData[5].R,
                    brightness = allDeltaErrorData[5].Y,
                    CCT = allDeltaErrorData[5].ColorTemperature
                };
                allGammaPoints.Add(gammaPoint);

                gammaPoint = new GammaPoint
                {
                    grayLevel = allDeltaErrorData[6].R,
                    brightness = allDeltaErrorData[6].Y,
                    CCT = allDeltaErrorData[6].ColorTemperature
                };
                allGammaPoints.Add(gammaPoint);

                gammaPoint = new GammaPoint
                {
                    grayLevel = allDeltaErrorData[7].R,
                    brightness = allDeltaErrorData[7].Y,
                    CCT = allDeltaErrorData[7].ColorTemperature
                };
                allGammaPoints.Add(gammaPoint);
            }
            catch (Exception e)
            {
                ErrorHandler.Error_Code = ErrorHandler.REPORT_DATA_ERROR;
                LogManager.Log("parsed GammaPoint Exception, Message = " + e.Message + ", StackTrace = " + e.StackTrace, LogManager.LogLevel.Exception);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts XYZ of fixed rows into CIE xy chromaticity with x = X/(X+Y+Z) and y =
        /// Y/(X+Y+Z). For example X=95.05, Y=100, Z=108.9 sums to 303.95 and shows "(0.313,0.329)".
        /// </summary>
        private void MeasuredResult()
        {
            //White Point
            double mx, my;
            // Row 7 is also the last gamma point, so the white point and the brightness below come
            // from the same measurement.
            mx = allDeltaErrorData[7].X / (allDeltaErrorData[7].X + allDeltaErrorData[7].Y + allDeltaErrorData[7].Z);
            my = allDeltaErrorData[7].Y / (allDeltaErrorData[7].X + allDeltaErrorData[7].Y + allDeltaErrorData[7].Z);
            MeasuredGamutWhite.Content = "(" + mx.ToString("F3") + "," + my.ToString("F3") + ")";

            //Red Point  
            mx = allDeltaErrorData[10].X / (allDeltaErrorData[10].X + allDeltaErrorData[10].Y + allDeltaErrorData[10].Z);
            my = allDeltaErrorData[10].Y / (allDeltaErrorData[10].X + allDeltaErrorData[10].Y + allDeltaErrorData[10].Z);
            MeasuredGamutRed.Content = "(" + mx.ToString("F3") + "," + my.ToString("F3") + ")";

            //Green Point
            mx = allDeltaErrorData[14].X / (allDeltaErrorData[14].X + allDeltaErrorData[14].Y + allDeltaErrorData[14].Z);
            my = allDeltaErrorData[14].Y / (allDeltaErrorData[14].X + allDeltaErrorData[14].Y + allDeltaErrorData[14].Z);
            MeasuredGamutGreen.Content = "(" + mx.ToString("F3") + "," + my.ToString("F3") + ")";

            //Blue Point
            mx = allDeltaErrorData[18].X / (allDeltaErrorData[18].X + allDeltaErrorData[18].Y + allDeltaErrorData[18].Z);
            my = allDeltaErrorData[18].Y / (allDeltaErrorData[18].X + allDeltaErrorData[18].Y + allDeltaErrorData[18].Z);
            MeasuredGamutBlue.Content = "(" + mx.ToString("F3") + "," + my.ToString("F3") + ")";

            //Brightness & CT
            MeasuredBrightness.Content = allGammaPoints[7].brightness.ToString("F2") + " cd/m²";
            // The CCT is an int, so "6500K" is printed with no decimals.
            MeasuredCT.Content = allGammaPoints[7].CCT.ToString() + "K";
        }

        /// <summary>
        /// Draws y = x^gamma as 255 short dashed segments. The first starts at the bottom-left
        /// corner of the plot, and each later one starts where the previous ended. Both axes are
        /// scaled by gammaSquareSize, which is the rectangle's width.
        /// </summary>
        private void DrawTargetGammaCurve(double _gamma, SolidColorBrush _color)
        {
            double startX, startY;
            double endX, endY;
            int lineThickness = 1;
            int lineDash = 1;

            startX = gammaXOffset;
            startY = gammaSquareSize + gammaYOffset;
            for (int i = 1; i <= 255; i++)
            {
                double rangeValue, rangeBrightness;
                // With size 480 and offsets 36 and 31.2, i=128 gives 0.502, which raised to 2.2
                // gives about 0.2195, so the segment ends near (276.9, 405.8).
                rangeValue = i / 255.0;
                rangeBrightness = Math.Pow(rangeValue, _gamma);

                Line lineFragment = new Line
                {
                    X1 = startX,
                    Y1 = startY,
                    X2 = rangeValue * gammaSquareSize + gammaXOffset,
                    Y2 = gammaSquareSize - (rangeBrightness * gammaSquareSize) + gammaYOffset,
                    Stroke = _color,
                    StrokeThickness = lineThickness,
                    StrokeDashArray = new DoubleCollection { lineDash }
                };
                GammaCanvas.Children.Add(lineFragment);
                startX = lineFragment.X2;
                startY = lineFragment.Y2;
            }
        }

        /// <summary>
        /// Adds nine dashed gray lines in each direction at tenths of GammaRect, leaving the
        /// rectangle's own border as the 0 and 100 percent lines.
        /// </summary>
        private void DrawGammaGridLine()
        {
            //HR
            for (int i = 1; i < 10; i++)
            {
                Line horizontalLine = new Line
                {
                    X1 = gammaXOffset,
                    X2 = GammaRect.Width + gammaXOffset,
                    Y1 = gammaYOffset + (GammaRect.Height * (i / 10.0)),
                    Y2 = gammaYOffset + (GammaRect.Height * (i / 10.0)),
                    Stroke = Brushes.Gray,
                    StrokeThickness = 1,
                    StrokeDashArray = new DoubleCollection { 1 }
                };
                GammaCanvas.Children.Add(horizontalLine);
            }
            //VR
            for (int i = 1; i < 10; i++)
            {
                Line verticalLine = new Line
                {
                    X1 = GammaRect.Width * (i / 10.0) + gammaXOffset,
                    X2 = GammaRect.Width * (i / 10.0) + gammaXOffset,
                    Y1 = gammaYOffset,
                    Y2 = gammaYOffset + GammaRect.Height,
                    Stroke = Brushes.Gray,
                    StrokeThickness = 1,
                    StrokeDashArray = new DoubleCollection { 1 }
                };
                GammaCanvas.Children.Add(verticalLine);
            }
        }

        /// <summary>
        /// Plots the eight measured points as connected red segments. Brightness is normalised so
        /// point 0 sits on the bottom edge and point 7 on the top edge, and the first segment
        /// starts from the plot's bottom-left corner.
        /// </summary>
        private void DrawGammaCurve()
        {
            double maxBrightness = allGammaPoints[7].brightness;
            double minBrightness = allGammaPoints[0].brightness;
            // Example: min 0.5 and max 200.5 give a span of 200. A point at 50.5 is then a quarter
            // of the way up, which is 120 of 480 pixels.
            double deltaBrightness = maxBrightness - minBrightness;

            int lineThickness = 1;

            double startX, startY;
            startX = gammaXOffset;
            startY = gammaSquareSize + gammaYOffset;
            for (int i = 0; i < 8; i++)
            {
                Line lineFragment = new Line
                {
                    X1 = startX,
                    Y1 = startY,
                    X2 = (allGammaPoints[i].grayLevel * gammaSquareSize / 255.0 + gammaXOffset),
                    Y2 = (gammaSquareSize - ((allGammaPoints[i].brightness - minBrightness) * gammaSquareSize / deltaBrightness) + gammaYOffset),
                    Stroke = Brushes.Red,
                    StrokeThickness = lineThickness
                };
                GammaCanvas.Children.Add(lineFragment);
                startX = lineFragment.X2;
                startY = lineFragment.Y2;
            }
        }

        /// <summary>
        /// Places a 5-pixel blue dot per gamma point on a separate canvas. x is grayLevel*1.5+1, so
        /// 255 lands at 383.5. y is 200 minus 20 pixels per 1000 K, so 6500 K lands at 70.
        /// </summary>
        private void DrawGrayScaleTracking()
        {
            for (int i = 0; i < 8; i++)
            {
                Ellipse ellipse = new Ellipse();
                GammaPoint point = allGammaPoints[i];
                ellipse.Height = 5;
                ellipse.Width = 5;
                ellipse.Fill = Brushes.Blue;
                Canvas.SetLeft(ellipse, (point.grayLevel) * 1.5 + 1);
                // Dividing by 1000.0 keeps the scaling in floating point; integer division would
                // drop the hundreds of kelvin.
                Canvas.SetTop(ellipse, 200 - ((point.CCT / 1000.0) * 20.0));
                GrayTrackingCanvas.Children.Add(ellipse);
            }
        }

        //Generate PNG file
        private void SaveAsImage()
        {
            // Enlarging the Viewbox fivefold raises the rendered pixel size of both PNGs, since
            // GeneratorPNG sizes its bitmap from these dimensions.
            Page_Viewbox.Width *= 5;
            Page_Viewbox.Height *= 5;
            GeneratorPNG();
            // language must change before the second GeneratorPNG, because it sets both the new
            // file name and the dictionary the labels are rendered with.
            language = "CN";
            TranslationSource.Instance.CurrentLangDict = LanguageHelper.GetResourceDictionary(language);
            // Relays out the page so text from the new dictionary is in place before the second
            // render.
            Page_Viewbox.UpdateLayout();
            GeneratorPNG();
        }

        /// <summary>
        /// Renders Page_Viewbox into a 96 DPI Pbgra32 bitmap and writes it as
        /// MainPanel_&lt;colormode&gt;_&lt;language&gt;.png in the report folder. Failures set
        /// PNG_GENERATOR_FAIL and are logged, not thrown.
        /// </summary>
        private void GeneratorPNG()
        {
            try
            {
                // Width and height are truncated to int, so a fractional Viewbox size loses up to
                // one pixel.
                var renderTargetBitmap = new RenderTargetBitmap((int)Page_Viewbox.Width, (int)Page_Viewbox.Height,
                96, 96, PixelFormats.Pbgra32);
                // needed otherwise the image output is black
                Page_Viewbox.Measure(new Size((int)Page_Viewbox.Width, (int)Page_Viewbox.Height));
                // Arrange at the origin with the same size fixes the final layout that Render then
                // captures.
                Page_Viewbox.Arrange(new Rect(new Size((int)Page_Viewbox.Width, (int)Page_Viewbox.Height)));
                renderTargetBitmap.Render(Page_Viewbox);
                var bitmapEncoder = new PngBitmapEncoder();
                bitmapEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                string path = "MainPanel_" + colormode + "_" + language + ".png";
                // A failed delete is logged but not fatal; File.Create below then overwrites the
                // existing file or throws into the outer catch.
                if (File.Exists(Path.Combine(userDirectory, path)))
                {
                    try
                    {
                        File.Delete(Path.Combine(userDirectory, path));
                    }
                    catch (Exception e)
                    {
                        LogManager.Log("Delete " + path + " Exception, Message = " + e.Message + ", StackTrace = " + e.StackTrace, LogManager.LogLevel.Exception);
                    }
                }
                using (var fs = File.Create(Path.Combine(userDirectory, path)))
                {
                    bitmapEncoder.Save(fs);
                    fs.Close();
                    LogManager.Log(path + " is genarated.", LogManager.LogLevel.Critical);
                }
            }
            catch (Exception e)
            {
                ErrorHandler.Error_Code = ErrorHandler.PNG_GENERATOR_FAIL;
                LogManager.Log("Generator PNG Exception, Message = " + e.Message + ", StackTrace = " + e.StackTrace, LogManager.LogLevel.Exception);
            }
        }
        #endregion

        /// <summary>
        /// Closes the window as soon as it loads; all parsing, drawing and PNG output has already
        /// happened in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

/*
 * Errors are raised as plain Exceptions whose Source holds a marker string, and one handler later
 * reads that marker to decide how to report them. The Throw helpers and CreateException do the
 * tagging. ExceptionCommonProc either stays silent or picks an error, warning or information
 * message box for the text. The Show methods wrap MessageBox with fixed buttons, icons and
 * captions.
 */
using System;
using System.Windows.Forms;

namespace AdminTools {
    internal class Common {
        
        /// <summary>
        /// Each marker is compared exactly against Exception.Source in ExceptionCommonProc.
        /// </summary>
        public class MainCommon {
            public const string ErException               = "_APPLICATION CONTROL EXCEPTION_";
            public const string StopException             = "_APPLICATION STOP EXCEPTION_";
            public const string EmptyException            = "_APPLICATION EMPTY EXCEPTION_";
            public const string ExtraStopException        = "_APPLICATION EXTRA STOP EXCEPTION_";
            public const string ArbitrationException      = "_APPLICATION ARBITRATION EXCEPTION_";
            public const string WarningException          = "_APPLICATION WARNING EXCEPTION_";     //Показать предупреждение
            public const string InfoException             = "_APPLICATION INFO EXCEPTION_";       //Показать информирование
            public const string C_Assert = "_ASSERT_";
        }

        public static Exception CreateException(string erDesc, string source = MainCommon.ErException) {
            Exception ex = new Exception(erDesc);
            // Source carries the marker so the reaction can be chosen later. Message keeps only
            // the text shown to the user.
            ex.Source = source;
            return ex;
        }

        public static void ThrowErr(string erDesc, string source = MainCommon.ErException) {
            throw CreateException(erDesc, source);
        }

        public static void ThrowWar(string erDesc, string source = MainCommon.WarningException) {
            throw CreateException(erDesc, source);
        }

        public static void ThrowInfo(string erDesc, string source = MainCommon.InfoException) {
            throw CreateException(erDesc, source);
        }

        /// <summary>
        /// Empty, stop and assert markers end silently. Error and arbitration markers show a box
        /// only for non-empty text, so throwing with "" aborts quietly. Any unmatched Source, such
        /// as one set by the framework, reaches default.
        /// </summary>
        public static void ExceptionCommonProc(System.Exception ex) {
            switch (ex.Source) {
                case MainCommon.EmptyException: break;
                case MainCommon.StopException: break;
                case MainCommon.C_Assert: break;
                case MainCommon.ErException: if (ex.Message != "") ShowErr(ex.Message); break;
                case MainCommon.ArbitrationException: if (ex.Message != "") ShowErr(ex.Message); break;
                case MainCommon.WarningException: ShowWar(ex.Message); break;
                case MainCommon.InfoException: ShowNot(ex.Message); break;
                default:
                    // Shows the message, the inner message if there is one, the source and the
                    // stack trace, each on its own line.
                    ShowErr(
                        ex.Message + "\r\n" +
                        (ex.InnerException == null ? "" : ex.InnerException.Message + "\r\n") +
                        ex.Source + "\r\n" +
                        ex.StackTrace
                    ); break;
            }
        }

        public static void ShowErr(string Text) {
            MessageBox.Show(Text, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        public static void ShowErr(IWin32Window fReference, string Text) {
            MessageBox.Show(fReference, Text, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        public static void ShowNot(string Text) {
            MessageBox.Show(Text, cConst.INFO_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        public static void ShowWar(string Text) {
            MessageBox.Show(Text, cConst.WARNING_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// This one is an instance method, unlike the static helpers. It returns true only when the
        /// user presses Yes.
        /// </summary>
        public bool ShowYesNoDialog(string text, string caption) {
            return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

    }

}

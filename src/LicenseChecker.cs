/*
 * Reads trial counters and dates from a writable registry subkey under LocalMachine into the
 * shared AppState fields. It then decides whether the trial is close to ending, has expired, or
 * shows a clock set back. Dates are always written and parsed in one fixed invariant-culture
 * format, so what WriteRegistryDate stores, ReadRegistryDate and IsDate can read back. When a
 * check trips, ActivationForm is shown and counters and run times are written back. Any exception
 * becomes TrialState.Error.
 */
using System;

public sealed class LicenseChecker
{
    // Methods
    public LicenseChecker()
    {
    }

    public static bool IsNull(object value)
    {
        return (value == null);
    }

    public static bool IsNumeric(object value)
    {
        double num;
        // The value must not be null, because ToString is called on it, so CheckTrialState tests
        // IsNull first. Surrounding whitespace is trimmed, so " 30 " counts as numeric.
        return double.TryParse(value.ToString().Trim(), out num);
    }

    public static bool IsDate(object value)
    {
        // Returns true only for text in the exact registry date format. Any parse failure,
        // including a null value, is caught and gives false.
        try
        {
            DateTime.ParseExact(value.ToString(), StringLookup.Decode(-1592517708), System.Globalization.CultureInfo.InvariantCulture);
            return true;
        }
        catch
        {
            return false;
        }
    }

    // This Function Determines Whether the date was succesfully retrieved or not 
    private static DateTime? ReadRegistryDate(Microsoft.Win32.RegistryKey key, string name)
    {
        // Returns null both for a missing value and for unparseable text, so callers leave the
        // AppState field unchanged in either case.
        var value = key.GetValue(name);
        if (value == null)
        {
            return null;
        }
        var s = value.ToString();
        try
        {
            return DateTime.ParseExact(s, StringLookup.Decode(-1592517708), System.Globalization.CultureInfo.InvariantCulture);
        }
        catch
        {
            return null;
        }
    }

    public static void WriteRegistryDate(Microsoft.Win32.RegistryKey key, string name, DateTime date)
    {
        key.SetValue(name, date.ToString(StringLookup.Decode(-1592517708)));
    }

    public static TrialState CheckTrialState(out string errorMessage)
    {
        errorMessage = null;
        Microsoft.Win32.RegistryKey key = null;
        try
        {
            // OpenSubKey returns null when the subkey is missing, so the first GetValue then
            // throws and the catch below returns Error.
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringLookup.Decode(-1592521644), true);

            #region "GetRegValues"

            // With no stored retry count, 10 is used and saved so later runs read the same
            // counter.
            if (LicenseChecker.IsNull(key.GetValue(StringLookup.Decode(-1592523850))))
            {
                AppState.maxRetries = 10;
                key.SetValue(StringLookup.Decode(-1592523850), AppState.maxRetries);
            }
            else
            {
                AppState.maxRetries = Convert.ToInt32(key.GetValue(StringLookup.Decode(-1592523850)));
            }
            if (LicenseChecker.ReadRegistryDate(key, StringLookup.Decode(-1592523896)).HasValue)
            {
                AppState.lastUpdateTime = LicenseChecker.ReadRegistryDate(key, StringLookup.Decode(-1592523896)).Value;
            }
            if ((!LicenseChecker.IsNull(key.GetValue(StringLookup.Decode(-1592523880))) && LicenseChecker.IsNumeric(key.GetValue(StringLookup.Decode(-1592523880)))))
            {
                AppState.trialDays = Convert.ToInt32(key.GetValue(StringLookup.Decode(-1592523880)));
            }
            if (LicenseChecker.ReadRegistryDate(key, StringLookup.Decode(-1592523800)).HasValue)
            {
                AppState.firstRunTime = LicenseChecker.ReadRegistryDate(key, StringLookup.Decode(-1592523800)).Value;
                AppState.isRunning = true;
            }
            if (LicenseChecker.ReadRegistryDate(key, StringLookup.Decode(-1592523783)).HasValue)
            {
                AppState.lastRunTime = LicenseChecker.ReadRegistryDate(key, StringLookup.Decode(-1592523783)).Value;
            }

            #endregion

            if (AppState.isRunning)
            {
                // The cast truncates toward zero. For example, trialDays 30 with 25.5 days elapsed
                // gives 4.5, cast to 4, so Warning is returned at once and nothing below runs or
                // is written.
                var data = DateTime.Now.Subtract(AppState.firstRunTime);
                var count = ((Int32)(AppState.trialDays - data.TotalDays));
                // With 31 days elapsed of 30 the count is -1, so retries drop to 0 and the retry
                // branch below returns Expired if the dialog path is reached.
                if (count < 0)
                {
                    AppState.maxRetries = 0;
                }
                else if (count < 10) // 10, caution
                {
                    errorMessage = StringLookup.Decode(-1592523834) + count.ToString() + StringLookup.Decode(-1592512024);
                    return TrialState.Warning;
                }
            }
            // flag is set when lastUpdateTime equals nextCheckTime, when it is before ten days
            // from now, or when today is earlier than the first-run or last-run date. Any one of
            // these shows the dialog.
            var flag = false;
            // -- Check if any of theses back dates are satified
            if ((AppState.maxRetries != -999))
            {
                if (DateTime.Compare(AppState.lastUpdateTime, AppState.nextCheckTime) == 0)
                {
                    flag = true;
                }
                if ((DateTime.Compare(AppState.lastUpdateTime, AppState.nextCheckTime) != 0))
                {
                    // so max expiry days
                    var maxdaz = DateTime.Now;
                    maxdaz = maxdaz.AddDays((10));
                    if (DateTime.Compare(maxdaz, AppState.lastUpdateTime) > 0)
                    {
                        flag = true; // tampering dates
                    }
                }
                if (((DateTime.Compare(AppState.firstRunTime, AppState.nextCheckTime) != 0) & (DateTime.Compare(System.DateTime.Now.Date, AppState.firstRunTime) < 0)))
                {
                    flag = true; // this is back dating
                }
                if (DateTime.Compare(DateTime.Now.Date, AppState.lastRunTime) < 0)
                {
                    flag = true; // tampering dates
                }
            }

            var flag2 = System.Windows.Forms.DialogResult.Cancel;
            if (flag)
            {
                ActivationForm fr = new ActivationForm();
                // Keeps lastUpdateTime from before the dialog, so the writes below can tell
                // whether the dialog changed it.
                var time = AppState.lastUpdateTime;
                flag2 = fr.ShowDialog();
                // Expired is returned only when the form reports expiry and the user cancelled.
                if (fr.IsExpired())
                {
                    if (flag2 == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return TrialState.Expired;
                    }
                }
                if ((AppState.maxRetries != -999))
                {
                    // These back-dating tests return Valid at once, so none of the registry writes
                    // below happen.
                    if (((DateTime.Compare(AppState.firstRunTime, AppState.nextCheckTime) != 0) & (DateTime.Compare(System.DateTime.Now.Date, AppState.firstRunTime) < 0)))
                    {
                        return TrialState.Valid;
                    }
                    if (DateTime.Compare(DateTime.Now.Date, AppState.lastRunTime) < 0)
                    {
                        return TrialState.Valid;
                    }
                    // Each pass here uses one retry. For example, 3 becomes 2 and is saved below,
                    // and at 0 the result is Expired.
                    if ((DateTime.Compare(AppState.lastUpdateTime, AppState.nextCheckTime) == 0))
                    {
                        if ((AppState.maxRetries <= 0))
                        {
                            return TrialState.Expired;
                        }
                        else
                        {
                            AppState.maxRetries -= 1;
                        }
                    }
                    else if ((DateTime.Compare(AppState.lastUpdateTime, AppState.nextCheckTime) != 0))
                    {
                        // Check If he's putting Back Date 
                        if ((DateTime.Compare(System.DateTime.Now.Date, AppState.lastUpdateTime) > 0))
                        {
                            return TrialState.Valid;
                        }
                    }
                }
                key.SetValue(StringLookup.Decode(-1592523850), AppState.maxRetries);
                LicenseChecker.WriteRegistryDate(key, StringLookup.Decode(-1592523896), AppState.lastUpdateTime);
                key.SetValue(StringLookup.Decode(-1592523880), AppState.trialDays);
                // The first-run date is reset to now only when the dialog changed lastUpdateTime,
                // which restarts the trialDays count.
                if ((DateTime.Compare(time, AppState.lastUpdateTime) != 0))
                {
                    LicenseChecker.WriteRegistryDate(key, StringLookup.Decode(-1592523800), System.DateTime.Now);
                }
                // Stamped on every pass that reaches here, so a later run dated before it trips
                // the last-run check.
                LicenseChecker.WriteRegistryDate(key, StringLookup.Decode(-1592523783), System.DateTime.Now);
            }
        }
        catch (Exception)
        {
            // A missing key or a non-numeric retry count in Convert.ToInt32 also ends here as
            // Error.
            return TrialState.Error;
        }
        return TrialState.Valid;
    }
}

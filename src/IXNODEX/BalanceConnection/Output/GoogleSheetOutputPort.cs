/*
 * Writes pipeline packages into a Google Sheets spreadsheet through the Sheets and Drive APIs.
 * Each package enters under the instance lock and is checked against the output mode. It then goes
 * through GetTargetSheet, which signs in with a service account, finds the target spreadsheet or
 * clones one from a template, and finds or adds the named tab. The mode handler then reads the
 * sheet to locate free rows and writes the values in batches. Instance fields carry the row and
 * column cursors from one package to the next; they are reset when the target or the cell range
 * changes. Calls that pass through ApplyRateLimitAsync share one static gate that spaces them at
 * least 0.2 s apart across all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Sheets.v4;
using Google.Apis.Sheets.v4.Data;
using Google.Apis.Drive.v3;
using Newtonsoft.Json;
using System.Diagnostics;
using Google.Apis.Drive.v3.Data;
using static Google.Apis.Drive.v3.DriveService;
using Google.Apis.Requests;
using Newtonsoft.Json.Linq;
using IXNODEX;

using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Google;
using ZXing;
using IXNODEX.Com;


namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Overrides the port life-cycle members of OutputPortWithScenarios (close, check, init,
    /// configuration copy, dispose and default-scenario processing) for a
    /// GoogleSheetOutputPortConfiguration.
    /// </summary>
    public class GoogleSheetOutputPort : OutputPortWithScenarios<GoogleSheetOutputPortConfiguration>
    {
        /// <summary>
        /// Taken by CloseInternal, CheckInternal, ProcessPackageInternalDefaultScenario and
        /// Dispose. Those four therefore do not interleave on one instance while they swap the
        /// service handles or move the cursors.
        /// </summary>
        private readonly object _instanceLock = new object();
        /// <summary>
        /// Sheets and Drive clients built from the same scoped credential. They are null until
        /// GetGSheetApplication succeeds and null again after ReleaseGsheetApplication, so callers
        /// test them before use.
        /// </summary>
        private SheetsService service;
        private DriveService driveService;

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(GoogleSheetOutputPort));
        /// <summary>
        /// 1-based sheet row for the next tabular or split-text write. IsRowEmptyAsync sets it
        /// during a scan, and the writers move it past the rows they wrote. A value of 1 or less
        /// makes the next package scan the sheet again.
        /// </summary>
        private int _tabularNextFreeRow = 1;
        /// <summary>
        /// Start column chosen by the last call of TabularGetStartRowCol; column letters for the
        /// split-text write are built from it.
        /// </summary>
        private int _tabularStartCol = 1;
        /// <summary>
        /// Tab id of the sheet used last. A different tab id resets the final-filled cursors.
        /// OpenTargetSpreadSheet opens the browser only for an id that differs from this one, and
        /// an empty value after sign-in makes the next package open it again.
        /// </summary>
        private string _lastOpenedSheetId = "";
        /// <summary>
        /// TargetCellRange as it stood at the last scan. When the configured range differs, the
        /// scan drops its stored position and starts from the new range.
        /// </summary>
        private string _initialTargetCellRange = "";
        /// <summary>
        /// Row and column where the last scan began. While either one is 1, the next scan starts
        /// from TargetCellRange; otherwise it continues from this position.
        /// </summary>
        private int _finalFilledColumnInTabularActive = 1;
        private int _finalFilledRowInTabularActive = 1;
        /// <summary>
        /// Time of the last error message that OpenTargetSpreadSheet throttled; null until the
        /// first one.
        /// </summary>
        private DateTime? _lastErrorShownAt = null;
        /// <summary>
        /// Column count of the previous tabular package; a different count sets headersChanged for
        /// the current one.
        /// </summary>
        private int _lastColCount = 1;
        private bool _disposed = false;

        /// <summary>
        /// Full Drive access, per-file Drive access and Spreadsheets access. Drive is needed to
        /// search for files, copy the template and share copies; Sheets is needed to read and write
        /// values.
        /// </summary>
        private static readonly string[] Scopes = {DriveService.Scope.Drive, DriveService.Scope.DriveFile, SheetsService.Scope.Spreadsheets };
        /// <summary>
        /// Rows read per request while looking for a free row; the scan also moves by this many
        /// rows when a whole chunk is full.
        /// </summary>
        private const int RowChunkSize = 5000;


        private string CurrentTargetSheet { get; set; }

        private string CurrentTargetSheetID { get; set; } 

        private string TemplateSheetID { get; set; }
        public GoogleSheetOutputPortConfiguration Configuration { get; set; }

        /// <summary>
        /// Static, so every port instance in the process shares one gate and one last-request time.
        /// </summary>
        private static readonly SemaphoreSlim GlobalRateLimiter = new SemaphoreSlim(1, 1);
        private static DateTime _lastApiRequestTimeGlobal = DateTime.MinValue;
        private static readonly TimeSpan GlobalMinDelayBetweenRequests = TimeSpan.FromSeconds(0.2);

        /// <summary>
        /// Starts with a default configuration so that members reading Configuration work before
        /// InitInternal supplies the real one.
        /// </summary>
        public GoogleSheetOutputPort()
            : base()
        {
            Configuration = new GoogleSheetOutputPortConfiguration();
        }

        public override string Description
        {
            get
            {
                return @"Google Sheets";
            }
        }

        /// <summary>
        /// A changed target directory does not force an output port instance reinitialization.
        /// Therefore, we reopen manually here.
        /// </summary>
        /// <param name="package"></param>
        protected override void OnForcedReopen(PipelinePackage package)
        {
            // The base reopen runs first, then the rolling strategy reopens, so the next
            // GetExcelFilePath call can yield a new spreadsheet name.
            base.OnForcedReopen(package);

            if (Configuration.FileRollingStrategy != null)
                Configuration.FileRollingStrategy.Reopen();
        }
        protected override Result CloseInternal()
        {
            lock (_instanceLock)
            {
                try
                {
                    // The result is Success even when releasing throws; the exception is only
                    // logged.
                    ReleaseGsheetApplication();
                }
                catch (Exception e)
                {
                    _logger.Error(@"Could not dispose Gsheet", e);
                }

                return Result.Success();
            }
        }
        protected override PortState CheckInternal()
        {
            lock (_instanceLock)
            {
                try
                {
                    // Without a service account file configured, the port reports an error and
                    // does not try to sign in.
                    if (Configuration?.ServiceAccountJson != null)
                    {
                        // A changed configuration makes the check sign in again, so a port that
                        // was already signed in picks up new credentials here as well.
                        if (Configuration.isConfigurationPropertiesChanged) // This flag is reset in GetGSheetApplication
                        {
                            // This will attempt to re-initialize if config changed
                            GetGSheetApplication();
                        }

                        // Only the Drive client is tested. It is non-null only after the
                        // credential file was read and both clients were built.
                        if (driveService != null) // Check if services are available after potential re-initialization
                        {
                            return PortState.OK();
                        }
                         
                        return PortState.Error(IXNODEX.BalanceConnection.Output.Properties.Resources.TargetDirectoryNotSet); // If still null
                    }

                    return PortState.Error(IXNODEX.BalanceConnection.Output.Properties.Resources.TargetDirectoryNotSet);
                }
                catch (Exception ex) 
                {
                    // Any exception, including one raised while signing in, reports the port as
                    // closed instead of propagating.
                    return PortState.Error("GSheet closed.");
                }
            }
        }
        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            lock (_instanceLock)
            {
                // The whole package run, including sign-in, sheet lookup and all reads and writes,
                // holds the instance lock.
                return ProcessPackageInternalDefaultScenarioInternal(package);
            }
        }
        protected override void WaitTillNonPendingInternal()
        {
        }
        protected override void InitInternal(GoogleSheetOutputPortConfiguration cfg)
        {
            base.InitInternal(cfg);
            // The configuration object passed in becomes the live one, and later reads see any
            // changes made to it.
            Configuration = cfg;
        }
        protected override void FillConfigurationInternal(GoogleSheetOutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);

            // Copies every setting of the live configuration into cfg; a new setting added to the
            // configuration needs a line here to survive this copy.
            cfg.OutputMode = Configuration.OutputMode;
            cfg.TemplateFileURL = Configuration.TemplateFileURL;
            cfg.GoogleAccountIDs = Configuration.GoogleAccountIDs;
            cfg.IsCommonCredentials = Configuration.IsCommonCredentials;
            cfg.ServiceAccountJson = Configuration.ServiceAccountJson;
            cfg.FileRollingStrategy = Configuration.FileRollingStrategy;
            cfg.SheetName = Configuration.SheetName;
            cfg.SheetProtection = Configuration.SheetProtection;
            cfg.SheetProtectionPassword = Configuration.SheetProtectionPassword;
            cfg.TargetCellRange = Configuration.TargetCellRange;
            cfg.TableColumns = Configuration.TableColumns;
            cfg.OpenSheetOnPackage = Configuration.OpenSheetOnPackage;
            cfg.CellSpecs = Configuration.CellSpecs;
        }
        protected override void Dispose(bool disposing)
        {
            // A second Dispose returns here; _disposed is set only after the release finished
            // without throwing.
            if (_disposed)
            {
                return;
            }

            try
            {
                lock (_instanceLock)
                {
                    ReleaseGsheetApplication();
                }

                _disposed = true;
            }
            finally
            {
                // The base class is disposed even when releasing the Google clients throws.
                base.Dispose(disposing);
            }
        }

        public override bool HasConfigurationError
        {
            get
            {
                // The template URL, the credential path, at least one account to share with, and a
                // chosen mode are all required.
                if (Configuration.TemplateFileURL.IsNullOrWhitespace()
                    || Configuration.ServiceAccountJson.IsNullOrWhitespace()
                    || Configuration.GoogleAccountIDs.IsNullOrEmpty()
                    || Configuration.OutputMode == ExcelOutputModes.NotSet)
                    return true;

                // Tabular needs columns and FillCellRanges needs cell specs; SplitTextIntoCells
                // and ActiveCell have no list of their own to check.
                if (Configuration.OutputMode == ExcelOutputModes.Tabular)
                {
                    if (!Configuration.TableColumns.SafeAny())
                        return true;
                }
                else if (Configuration.OutputMode == ExcelOutputModes.FillCellRanges)
                {
                    if (!Configuration.CellSpecs.SafeAny())
                        return true;
                }

                return base.HasConfigurationError;
            }
        }

        /// <summary>
        /// Cached tab from the last lookup. _lastUsedSSheetwithSName holds the key it was found
        /// under, and _lastUsedExcelWithTargetSheetRange holds the key that decides when the
        /// cursors reset.
        /// </summary>
        private Google.Apis.Sheets.v4.Data.Sheet _currentSheet = null;
        private string _lastUsedExcelWithTargetSheetRange = "";
        private string _lastUsedSSheetwithSName = "";
        /// <summary>
        /// Returns the tab to write to, or null when the spreadsheet cannot be reached or found.
        /// openExcelIfRequired is passed on unused. fromCommandSequence makes GetTargetSpreadsheet
        /// use the template URL instead of the rolling file name.
        /// </summary>
        private Google.Apis.Sheets.v4.Data.Sheet GetTargetSheet(bool openExcelIfRequired, bool fromCommandSequence = false)
        {
            try
            {
                // Step 1: Early exit if sheet is already cached and still valid
                if (_currentSheet != null)
                {
                    // The cache is only consulted when a template URL is set. The key joins the
                    // template id, the rolling file name, the open flag, the tab name and the
                    // mode, so a change in any of them leads to a fresh lookup.
                    if (!Configuration.TemplateFileURL.IsNullOrWhitespace())
                    {
                        TemplateSheetID = GetIdFromPath(Configuration.TemplateFileURL);

                        var sheetKey = TemplateSheetID + GetExcelFilePath() +
                                       Configuration.OpenSheetOnPackage +
                                       Configuration.SheetName +
                                       Configuration.OutputMode;

                        if (_lastUsedSSheetwithSName.Equals(sheetKey))
                            return _currentSheet;
                    }
                }
                // Step 2: Get the spreadsheet
                var spreadsheet = GetTargetSpreadsheet(openExcelIfRequired, fromCommandSequence);
                if (spreadsheet == null)
                {
                    _logger.Error("Spreadsheet cannot be detected or created for data operation");
                    return null;
                }

                // Step 3: Get or create the target sheet
                Google.Apis.Sheets.v4.Data.Sheet targetSheet = null;
                if (!Configuration.SheetName.IsNullOrWhitespace())
                {
                    targetSheet = GetOrCreateSheet(spreadsheet, Configuration.SheetName);
                }
                else
                {
                    // Without a tab name the first tab is used, and none is added.
                    targetSheet = spreadsheet.Sheets.FirstOrDefault();
                }

                // Step 4: Optionally open the spreadsheet
                if (Configuration.OpenSheetOnPackage)
                {
                    // OpenTargetSpreadSheet reads CurrentTargetSheetID, which GetTargetSpreadsheet
                    // has just set.
                    OpenTargetSpreadSheet(targetSheet);
                }
                // Stored only after a successful lookup, so a failed attempt leaves the old key
                // and a null result is not cached under a new one.
                _lastUsedSSheetwithSName = TemplateSheetID + GetExcelFilePath() + Configuration.OpenSheetOnPackage + Configuration.SheetName + Configuration.OutputMode;
                _currentSheet = targetSheet; // Cache the result for future calls
                return targetSheet;
            }
            catch (Exception ex)
            {
                _logger.Error("Error in GetTargetSheet: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Looks for a tab whose title matches sheetName exactly. If there is none, adds one with a
        /// batchUpdate AddSheet request and returns the tab as read back afterwards. Errors are
        /// logged and give null.
        /// </summary>
        public Google.Apis.Sheets.v4.Data.Sheet GetOrCreateSheet(Google.Apis.Sheets.v4.Data.Spreadsheet spreadsheet, string sheetName)
        {
            try
            {
                Google.Apis.Sheets.v4.Data.Sheet targetSheet = null;

                // Try finding existing sheet
                var existingSheet = spreadsheet.Sheets
                    .FirstOrDefault(s => s.Properties.Title == sheetName);

                if (existingSheet != null)
                {
                    targetSheet = existingSheet;
                }
                else
                {
                    // Add a new sheet
                    var addSheetRequest = new BatchUpdateSpreadsheetRequest
                    {
                        Requests = new List<Google.Apis.Sheets.v4.Data.Request> {
                            new Google.Apis.Sheets.v4.Data.Request {
                                AddSheet = new AddSheetRequest {
                                    Properties = new SheetProperties {
                                        Title = sheetName
                                    }
                                }
                            }
                        }
                    };

                    // The new tab takes the title given; its id comes back in the first reply.
                    var response = this.service.Spreadsheets.BatchUpdate(addSheetRequest, spreadsheet.SpreadsheetId).Execute();

                    // Retrieve the newly added sheet by name
                    var addedSheetProps = response.Replies.FirstOrDefault()?.AddSheet.Properties;
                    if (addedSheetProps != null)
                    {
                        // Load spreadsheet again to find the newly added sheet
                        var updatedSpreadsheet = GetCurrentSpreadSheet();
                        targetSheet = updatedSpreadsheet.Sheets
                            .FirstOrDefault(s => s.Properties.SheetId == addedSheetProps.SheetId);
                    }
                    else
                    {
                        targetSheet = null;
                    }
                }

                return targetSheet;
            }
            catch (Exception ex)
            {
                _logger.Error("GetOrCreateSheet: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Decides which spreadsheet is the target and returns its metadata, or null on any
        /// failure. Either the template itself is the target, or a spreadsheet named by the rolling
        /// strategy is found on Drive or cloned from the template. It sets CurrentTargetSheet,
        /// CurrentTargetSheetID and TemplateSheetID for the later writes.
        /// </summary>
        private Google.Apis.Sheets.v4.Data.Spreadsheet GetTargetSpreadsheet(bool openExcelIfRequired, bool fromCommandSequence = false)
        {
            try
            {
                // --- Step 1: Initialize GSheet Service if not already done or if config changed ---
                GetGSheetApplication(); // This ensures 'service' and 'driveService' are initialized

                // --- Step 2: Basic Connectivity and Service Check ---
                if (service == null || driveService == null || !Helper.InternetMonitor.IsInternetConnected)
                {
                    // Setting the row cursor to 1 forces a full scan once the connection is back.
                    LostGSheet(); // Mark as lost if services or internet are down
                    return null;
                }

                // --- Step 3: Determine the Target Spreadsheet ID or Name ---
                // The logic for CurrentTargetSheet determines if we are using a template or a rolling file.
                CurrentTargetSheet = (!fromCommandSequence && Configuration.FileRollingStrategy != null)
                    ? GetExcelFilePath()
                    : Configuration.TemplateFileURL;


                // --- Step 4: Handle Template Logic ---
                if (!Configuration.TemplateFileURL.IsNullOrWhitespace())
                {
                    // TemplateSheetID has to be set before CreateCloneTargetGoogleSheet runs,
                    // because the copy is made from it.
                    TemplateSheetID = GetIdFromPath(Configuration.TemplateFileURL);
                    if (CurrentTargetSheet.SafeEquals(Configuration.TemplateFileURL))
                    {
                        CurrentTargetSheetID = TemplateSheetID;
                        var templateSpreadsheet = GetCurrentSpreadSheet(); // Get the spreadsheet metadata for the template
                        // From here on, CurrentTargetSheet holds the template's title instead of
                        // its URL.
                        CurrentTargetSheet = templateSpreadsheet.Properties.Title; // Update CurrentTargetSheet to actual title
                        return templateSpreadsheet;
                    }
                }

                // --- Step 5: Clean up CurrentTargetSheet if from command sequence ---
                if (fromCommandSequence)
                {
                    // Passes the name through RemoveStartIfExists and then drops every double
                    // quote before it is used in the Drive search.
                    var filePath = CurrentTargetSheet.RemoveStartIfExists("\"\\", false);
                    CurrentTargetSheet = filePath.Replace("\"", "");
                }
                _logger.Info("new target path: " + CurrentTargetSheet);

                // --- Step 6: Get or Create the Target Spreadsheet (Rolling File) ---
                CurrentTargetSheetID = GetSheetIdByName(CurrentTargetSheet);
                if (CurrentTargetSheetID == null)
                {
                    // Create a new one if it doesn't exist and get its ID
                    CreateCloneTargetGoogleSheet(CurrentTargetSheet);
                }

                // --- Step 7: Return the Current Spreadsheet Data ---
                // After ensuring CurrentTargetSheetID is valid (either found or created), get its data.
                return GetCurrentSpreadSheet();
            }
            catch (Exception ex)
            {
                _logger.Error("GetTargetWorkbook: " + ex.Message);
                return null;
            }
        }
     
        private string GetIdFromPath(string templateURL)
        {
            try
            {
                // Pattern to match Google Sheets or Google Drive URL and extract the ID
                string pattern = @"https:\/\/docs\.google\.com\/spreadsheets\/d\/([a-zA-Z0-9-_]+)";

                // Match the pattern against the URL
                var match = System.Text.RegularExpressions.Regex.Match(templateURL, pattern);

                if (match.Success)
                {
                    return match.Groups[1].Value; // The Spreadsheet ID
                }

                return null; // No match found
            }
            catch (Exception ex)
            {
                _logger.Error("Error in GetIdFromPath: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Opens the target tab in the default browser, linking to the spreadsheet edit page and
        /// adding the tab id as the gid fragment. Failures are only logged.
        /// </summary>
        private void OpenTargetSpreadSheet(Google.Apis.Sheets.v4.Data.Sheet sheet)
        {
            _logger.Debug("Opening target workbook: ");
            try
            {
                if (sheet != null && this.CurrentTargetSheetID != null && Configuration.OpenSheetOnPackage)
                {
                    // SheetId is the numeric id of the tab inside the spreadsheet, not the
                    // spreadsheet id.
                    string sheetId = sheet?.Properties.SheetId.ToString();

                    string baseUrl = "https://docs.google.com/spreadsheets/d/" + CurrentTargetSheetID + "/edit";

                    if (!string.IsNullOrWhiteSpace(sheetId))
                    {
                        baseUrl += "#gid=" + sheetId;
                    }

                    // Only open the link if it's different from the last one
                    if (sheetId != _lastOpenedSheetId)
                    {
                        // The shell hands the URL to whatever program is registered for https
                        // links.
                        System.Diagnostics.Process.Start(new ProcessStartInfo
                        {
                            FileName = baseUrl,
                            UseShellExecute = true // Open in the default browser
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Log the error message (but not more often than once per minute).
                if (!_lastErrorShownAt.HasValue || DateTime.Now > _lastErrorShownAt.Value.AddMinutes(1))
                {
                    _lastErrorShownAt = DateTime.Now;
                    _logger.Error("Error occured: " + ex.FlatMessage());
                }
                _logger.Error("Error in GSheet: " + ex.FlatMessage());
            }

        }

        /// <summary>
        /// Reads the metadata of the spreadsheet named by CurrentTargetSheetID after passing the
        /// shared rate gate. It returns null on a missing id or on any error other than 429.
        /// </summary>
        private Google.Apis.Sheets.v4.Data.Spreadsheet GetCurrentSpreadSheet()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(CurrentTargetSheetID))
                {
                    _logger.Warn("Cannot fetch spreadsheet: CurrentTargetSheetID is null or empty.");
                    return null;
                }

                _logger.Debug($"Fetching spreadsheet with ID: {CurrentTargetSheetID}");

                // GET spreadsheet metadata (with rate limit applied)
                ApplyRateLimitAsync().GetAwaiter().GetResult();

                var request = service.Spreadsheets.Get(CurrentTargetSheetID);
                return request.Execute();
            }
            catch (Google.GoogleApiException ex) when (ex.HttpStatusCode == (System.Net.HttpStatusCode)429)
            {
                _logger.Warn("Rate limit exceeded while fetching spreadsheet. Waiting before retry...");
                // Each 429 answer leads to another attempt after 200 ms, through a recursive call
                // that passes the rate gate again, for as long as the API keeps answering 429.
                System.Threading.Thread.Sleep(200); // wait a bit (align with global delay)
                return GetCurrentSpreadSheet();     // retry
            }
            catch (Google.GoogleApiException ex)
            {
                _logger.Error("Google API error in GetCurrentSpreadSheet: " + ex.Message, ex);
                return null;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error in GetCurrentSpreadSheet: {ex}", ex);
                return null;
            }
        }
        /// <summary>
        /// Signs in when no clients exist or the configuration flag says the settings changed.
        /// Otherwise it returns at once, so it can be called before every package.
        /// </summary>
        private void GetGSheetApplication()
        {
            try
            {
                if (service != null && driveService != null && Configuration.isConfigurationPropertiesChanged == false)
                {
                    return;
                }

                GoogleCredential credential = null;
                // ServiceAccountJson is used as a file path; the key file is read from disk at
                // each sign-in.
                using (var jsonStream = new FileStream(Configuration.ServiceAccountJson, FileMode.Open, FileAccess.Read))
                {
                    credential = GoogleCredential.FromStream(jsonStream)
                                .CreateScoped(Scopes);
                }

                this.driveService = new DriveService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = "IXNODEX BC"
                });
                this.service = new SheetsService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = "IXNODEX BC"
                });
                // Clearing the last opened tab id makes the next package open the browser again
                // after a fresh sign-in.
                _lastOpenedSheetId = "";
                // The flag is cleared only on success. After a failure it stays set, and the next
                // call tries to sign in again.
                Configuration.isConfigurationPropertiesChanged = false; // Reset the flag after successful re-initialization
            }
            catch (Exception ex)
            {
                _logger.Debug($"Could not get google sheet handle: {ex.Flatten()}");
                // A failed sign-in leaves both clients null, which callers treat as not connected.
                ReleaseGsheetApplication();
            }
        }

        private void ReleaseGsheetApplication()
        {
            // Two rounds of collection and finalization run before the clients are disposed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            service?.Dispose();
            driveService?.Dispose();
            // Cleared so that the next package signs in again instead of using the disposed services
            service = null;
            driveService = null;
            _currentSheet = null;
        }
        /// <summary>
        /// Copies the template spreadsheet on Drive under baseFilename and shares the copy as
        /// writer with every configured account in one batch request. The copy's id then becomes
        /// CurrentTargetSheetID. A failed share is logged per address and does not stop the others.
        /// </summary>
        public void CreateCloneTargetGoogleSheet(string baseFilename)
        {
            try
            {
                var copiedFile = new Google.Apis.Drive.v3.Data.File()
                {
                    Name = baseFilename,
                    MimeType = "application/vnd.google-apps.spreadsheet"
                };
                var copyRequest = driveService.Files.Copy(copiedFile, this.TemplateSheetID);
                // Only the id of the new file is requested back; nothing else of it is used.
                copyRequest.Fields = "id";
                var createdFile = copyRequest.Execute();

                // Set permissions for the newly created sheet
                var batchRequest = new BatchRequest(driveService);

                // Assign permissions to users
                foreach (var email in Configuration.GoogleAccountIDs)
                {
                    var permission = new Permission()
                    {
                        Type = "user",
                        Role = "writer",
                        EmailAddress = email
                    };

                    var permissionRequest = driveService.Permissions.Create(permission, createdFile.Id);
                    permissionRequest.Fields = "id";
                    permissionRequest.SupportsAllDrives = true;

                    // Add request to the batch
                    batchRequest.Queue<Permission>(permissionRequest, (response, error, i, message) =>
                    {
                        if (error != null)
                        {
                            _logger.Error($"Failed to assign permission to {email}: {error.Message}");
                        }
                    });
                }

                // Execute the batch request
                batchRequest.ExecuteAsync().Wait();

                // Update current sheet ID
                CurrentTargetSheetID = createdFile.Id;
            }
            catch (Exception ex)
            {
                _logger.Debug("Issue in CreateCloneTargetGoogleSheet: " + ex.ToString());
            }
        }

        /// <summary>
        /// Searches Drive for a Google Sheets file with exactly this name and returns the id of the
        /// first hit, or null. API exceptions are not caught here.
        /// </summary>
        public string GetSheetIdByName(string fileName)
        {
            // Look for a Google Sheets file with a specific name
            string safeName = (fileName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
            string query = $"name = '{safeName}' and mimeType = 'application/vnd.google-apps.spreadsheet'";

            var request = driveService.Files.List();
            request.Q = query;
            request.Fields = "files(id, name)";

            // Send the request
            var files = request.Execute().Files;
            if (files != null && files.Count > 0)
            {
                return files[0].Id; // Return the first matching file's ID
            }
            else
            {
                Console.WriteLine("No files found.");
                return null;
            }
        }

        /// <summary>
        /// Runs one package: checks that its parse state suits the mode, resets cursors when the
        /// target key changes, resolves the tab and hands off to the mode handler. Any exception
        /// becomes an error Result.
        /// </summary>
        private Result ProcessPackageInternalDefaultScenarioInternal(PipelinePackage package)
        {
            try
            {
                // SplitTextIntoCells works on unparsed raw text and waits on parsed packages;
                // every other mode needs parsed data. NotSet and unknown modes throw and end as an
                // error Result.
                switch (Configuration.OutputMode)
                {
                    case ExcelOutputModes.Tabular:
                        if (!package.IsParsed)
                            return Result.Waiting();
                        break;
                    case ExcelOutputModes.FillCellRanges:
                        if (!package.IsParsed)
                            return Result.Waiting();
                        break;
                    case ExcelOutputModes.SplitTextIntoCells:
                        if (package.IsParsed)
                            return Result.Waiting();
                        break;
                    case ExcelOutputModes.ActiveCell:
                        if (!package.IsParsed)
                            return Result.Waiting();
                        break;
                    default:
                        throw new Exception("Unknown GSheet output mode.");
                }

                if (Configuration.OutputMode == ExcelOutputModes.NotSet)
                {
                    return Result.Error("GSheetoutput mode not set.");
                }

                // CurrentTargetSheet still holds the name resolved for the previous package,
                // because GetTargetSheet runs after this check. The cursors therefore reset on the
                // package after the target changed, and whenever the port is disabled.
                if (!Enabled || _lastUsedExcelWithTargetSheetRange != Configuration.TemplateFileURL + CurrentTargetSheet + Configuration.SheetName + Configuration.TargetCellRange + Configuration.OutputMode.ToString())
                {
                    _lastUsedExcelWithTargetSheetRange = Configuration.TemplateFileURL + CurrentTargetSheet + Configuration.SheetName + Configuration.TargetCellRange + Configuration.OutputMode.ToString();
                    _finalFilledColumnInTabularActive = 1;
                    _finalFilledRowInTabularActive = 1;
                    _tabularNextFreeRow = 1;
                    _tabularStartCol = 1;
                }
                // A force flag that is already set is kept; otherwise the package's ForceReopen
                // decides whether the rolling strategy takes a new file name.
                if (Configuration.FileRollingStrategy != null && !Configuration.FileRollingStrategy.ForceTakeNewFilePath)
                    Configuration.FileRollingStrategy.ForceTakeNewFilePath = package.ForceReopen;


                var workSheet = GetTargetSheet(true);
                if (workSheet == null)
                    return Result.Error("Could not get GSheetworksheet.");

                string currentSheetid = workSheet?.Properties?.SheetId.ToString();

                // A different tab restarts the free-row scan from TargetCellRange.
                if (!currentSheetid.IsNullOrWhitespace() && currentSheetid.ToString() != _lastOpenedSheetId)
                {
                    _finalFilledColumnInTabularActive = 1;
                    _finalFilledRowInTabularActive = 1;
                    _lastOpenedSheetId = currentSheetid;
                }

                Result res;
                try
                {
                    switch (Configuration.OutputMode)
                    {
                        case ExcelOutputModes.Tabular:
                            res = ProcessPackage_Tabular(workSheet, package, false);
                            break;
                        case ExcelOutputModes.FillCellRanges:
                            res = ProcessPackage_FillCellRanges(workSheet, package);
                            break;
                        case ExcelOutputModes.SplitTextIntoCells:
                            res = ProcessPackage_SplitTextIntoCells(workSheet, package);
                            break;
                        case ExcelOutputModes.ActiveCell:
                            // ActiveCell goes through the same tabular writer as Tabular.
                            res = ProcessPackage_Tabular(workSheet, package, false);
                            break;
                        default:
                            throw new Exception("Unknown GSheet output mode.");
                    }
                }
                finally
                {

                }

                return res;
            }
            catch (Exception ex)
            {
                _logger.Error("ProcessPackageInternalDefaultScenarioInternal: " + ex.ToString());
                return Result.Error("Issue in GSheetoutput mode Operation");
            }
        }

        /// <summary>
        /// Writes one row of the table. It first rescans for the next free row, then puts each
        /// configured column's pattern output into its cell on that row and sends everything in one
        /// batched write. autoSelectNextRow is not read.
        /// </summary>
        private Result ProcessPackage_Tabular(Google.Apis.Sheets.v4.Data.Sheet workSheet, PipelinePackage package, bool autoSelectNextRow = true)
        {
            try
            {
                bool addHeaders = false;
                bool headersChanged = false;
                bool isFirstRow = false;

                var columnIndizes = GetColumnIndexes(Configuration.TableColumns).ToList();
                // Tables are limited by the configured columns, and at least one is needed before
                // the scan, which takes the largest column index.
                var colCount = Configuration.TableColumns.Count;

                if (colCount <= 0)
                    return Result.Error("No column found");

                if (_lastColCount < 1)
                    _lastColCount = colCount;

                if (colCount != _lastColCount)
                    headersChanged = true;

                // These two checks run one scan when the cursor is at 1 or below. If that scan
                // moves the cursor past row 1, a second scan runs from the stored position, so
                // each package reads the sheet before writing.
                if (_tabularNextFreeRow <= 1)
                    TabularGetStartRowCol(workSheet, 1, columnIndizes, out isFirstRow);

                if (_tabularNextFreeRow > 1)
                {
                    TabularGetStartRowCol(workSheet, 1, columnIndizes, out isFirstRow);
                }

                if (isFirstRow)
                    headersChanged = true;

                // After the scan this holds the start column. For example, with a start column of
                // 3 and column indexes 0 and 2, the cells are C and E on the free row.
                int i = _finalFilledColumnInTabularActive;
                var colLetter = ColumnIndexToLetter(_tabularStartCol + i);
                var cellRange = $"{colLetter}{_tabularNextFreeRow}";

                Dictionary<string, object> updates = new Dictionary<string, object>(); // Key: cellRange, Value: cellString

                if (addHeaders)
                {
                    var variables = package.Data.GlobalGroup.Variables;
                    if (headersChanged)
                    {
                        foreach (var variable in variables)
                        {
                            updates[cellRange] = variable.Name;
                            i++;
                            if (variable.Value is UnitValueVariableData)
                                i++;
                        }
                        _tabularNextFreeRow++;
                        i = 1;
                    }

                    foreach (var variable in variables)
                    {
                        if (variable.Value is UnitValueVariableData)
                        {
                            var unitValue = (UnitValueVariableData)variable.Value;
                            updates[cellRange] = unitValue.Value;

                            var colLetterUnit = ColumnIndexToLetter(_tabularStartCol + i + 1);
                            var cellRangeUnit = $"{colLetterUnit}{_tabularNextFreeRow}";
                            updates[cellRangeUnit] = unitValue.Unit;
                            i += 2;
                        }
                        else
                        {
                            updates[cellRange] = variable.ValueAsString;
                            i++;
                        }
                    }
                }
                else
                {
    
                    // Each column lands at the start column plus its own Index, so gaps in the
                    // indexes leave empty cells between them.
                    int startCol = i; // Starting column index
                    foreach (var tc in Configuration.TableColumns.OrderBy(tc => tc.Index)) // Ensure columns are ordered by Index
                    {
                        i = startCol + tc.Index;

                        // Convert column index to Excel-style letter
                        string colLetterGoogle = ColumnIndexToLetter(i);

                        // Determine the cell range for batch update
                        string cellRangeGoogle = $"{colLetterGoogle}{_tabularNextFreeRow}";

                        // Get cell content string
                        string cellStringGoogle = GetCellContentString(package, tc.OutputPattern, false);

                        // Add to the batch update dictionary
                        updates[cellRangeGoogle] = cellStringGoogle;
                    }
                }
                // A failed batch returns an error before the cursor moves, so the row is not
                // counted as written.
                if (updates.Count > 0 && !UpdateCellsInBatch(CurrentTargetSheetID, workSheet.Properties.Title, updates).GetAwaiter().GetResult())
                {
                    return Result.Error("Issue in GSheetoutput mode Operation");
                }

                // Advances the cursor past the written row; the next package rescans from the
                // stored start anyway.
                _tabularNextFreeRow++;
                _lastColCount = colCount;

                return Result.Success();
            }
            catch (Exception ex)
            {
                _logger.Error("ProcessPackage_Tabular: " + ex.ToString());
                return Result.Error("Issue in GSheetoutput mode Operation"); 
            }
        }

        /// <summary>
        /// Chooses where the scan starts and walks down the sheet in steps of RowChunkSize rows
        /// until IsFreeRow finds a free row in a chunk. The free row itself is left in
        /// _tabularNextFreeRow by IsRowEmptyAsync. isFirstRow ends true only when the first chunk
        /// read already had room.
        /// </summary>
        private void TabularGetStartRowCol(Google.Apis.Sheets.v4.Data.Sheet workSheet, int minColCount, IEnumerable<int> columnIndizes, out bool isFirstRow)
        {
            try
            {
                if (_initialTargetCellRange != Configuration.TargetCellRange)
                {
                    _finalFilledColumnInTabularActive = 1;
                    _finalFilledRowInTabularActive = 1;
                }
                int startCol, startRow;
                // A null range starts at the first row and column.
                if (Configuration.TargetCellRange == null)
                {
                    startCol = 1;
                    startRow = 1;
                }
                else
                {
                    if (_finalFilledRowInTabularActive == 1 || _finalFilledColumnInTabularActive == 1)
                    {
                        // First time: use target cell range from config
                        (startRow, startCol) = Helper.GetRowAndColumnIndex(Configuration.TargetCellRange);
                    }
                    else
                    {
                        // Subsequent calls: continue from last known position
                        startCol = _finalFilledColumnInTabularActive;
                        startRow = _finalFilledRowInTabularActive;
                    }
                }
                isFirstRow = true;
                // Loop until a free row is found
                while (!IsFreeRow(workSheet, startCol, columnIndizes, startRow, false))
                {
                    // Example: starting at row 1, a full chunk moves the next read to rows 5001 to
                    // 10000.
                    startRow+= RowChunkSize;  // Move to the next chunk of rows to check  
                    isFirstRow = false; // We are no longer at the first row
                }

                // Storing the chunk start, not the free row, makes the next scan begin at this
                // chunk again, so rows added by others since then are still seen.
                _initialTargetCellRange = Configuration.TargetCellRange;
                _tabularStartCol = startCol;

                // Store the row we just filled so that we can shift the start
                // to that row for further processing
                _finalFilledRowInTabularActive = startRow;
                _finalFilledColumnInTabularActive = startCol;
            }
            catch (Exception ex)
            {
                isFirstRow = false;
                _logger.Error("TabularGetStartRowCol: " + ex.ToString());
                // Without a known free row nothing is written; the caller reports the error.
                throw;
            }
        }

        /// <summary>
        /// Synchronous wrapper used by the scan; findNextFreeRow is not read.
        /// </summary>
        private bool IsFreeRow(Google.Apis.Sheets.v4.Data.Sheet workSheet, int startCol, IEnumerable<int> columnIndizes, int startRow, bool findNextFreeRow = false)
        {
            // Fetch the row data once
            return IsRowEmptyAsync(CurrentTargetSheetID, workSheet.Properties.Title, startCol, startRow, columnIndizes).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Reads up to RowChunkSize rows starting at row, across the configured columns. It returns
        /// true and sets _tabularNextFreeRow when a free row lies inside the chunk, and false when
        /// every row in the chunk has content. Read failures are thrown to the caller.
        /// </summary>
        public async Task<bool> IsRowEmptyAsync(string spreadsheetId, string sheetName, int col, int row, IEnumerable<int> columnIndices)
        {
            try
            {
                string startColLetter = ColumnIndexToLetter(col);
                // The read spans from col to col plus the largest index plus one. For example, col
                // 2 with indexes 1 and 3 gives columns B to F, and on row 1 the range is
                // Data!B1:F5000 for a tab named Data.
                string endColLetter = ColumnIndexToLetter(col + columnIndices.Max() + 1);

                if (string.IsNullOrWhiteSpace( startColLetter))
                    startColLetter = "A";   
                int bunchRows = RowChunkSize;  
                string range = $"{sheetName}!{startColLetter}{row}:{endColLetter}{row + bunchRows - 1}";
                // 🔹 1. Apply global rate limit before we even try
                await ApplyRateLimitAsync();

                // Waits between 429 retries are 200, 360, 648, 1166 and 2098 ms, because each wait
                // is the previous one times 1.8, cut to an integer.
                int maxRetries = 5;
                int delayMs = 200;

                Google.Apis.Sheets.v4.Data.ValueRange response = null;
                int attempt = 0;

                while (attempt < maxRetries)
                {
                    try
                    {
                        var request = service.Spreadsheets.Values.Get(spreadsheetId, range);
                        var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10));
                        response = await request.ExecuteAsync(cts.Token);
                        break; // success 🟢
                    }
                    catch (GoogleApiException ex) when (ex.HttpStatusCode == (System.Net.HttpStatusCode)429)
                    {
                        _logger.Warn($"429 rate limit in IsRowEmptyAsync at row {row}, retry {attempt + 1}/{maxRetries} after {delayMs} ms");
                        await Task.Delay(delayMs);
                        delayMs = (int)(delayMs * 1.8); // back off longer each time
                    }
                    // Only a 429 is retried. Any other API error or the 10 s timeout leaves this
                    // loop and ends up in the outer catch, which passes it on.
                    attempt++;
                }

                if (response == null)
                {
                    _logger.Error($"IsRowEmptyAsync aborted after {maxRetries} retries at row {row}");
                    // A failed read is an error, not a filled chunk: it ends the caller's scan
                    // instead of moving the start row on by another 5000.
                    throw new Exception($"IsRowEmptyAsync aborted after {maxRetries} retries at row {row}");
                }

                if (response.Values == null || response.Values.Count == 0)
                {
                    // The Values API leaves out trailing empty rows, so an empty answer means the
                    // chunk's first row is free.
                    _tabularNextFreeRow = row; // If there are no values, we are at the next free row
                    return true;
                }

                if(response.Values.Count < bunchRows)
                {
                    // For example, 120 rows returned from row 1 means row 121 is the first one
                    // after the data.
                    _tabularNextFreeRow = row + response.Values.Count; // The first free row follows the returned values
                    return true;
                }

                // Go through the rows we got, find the first empty one inside this chunk
                for (int i = 0; i < response.Values.Count; i++)
                {
                    var rowVals = response.Values[i];

                    // A row counts as empty when it is missing or all of its cells are blank; such
                    // a row inside the data is reused before the end is reached.
                    bool isEmptyRow =
                        rowVals == null ||
                        rowVals.Count == 0 ||
                        rowVals.All(v => string.IsNullOrWhiteSpace(v?.ToString()));

                    if (isEmptyRow)
                    {
                        _tabularNextFreeRow = row + i;
                        return true;
                    }
                }

                // Looks like there are more values in the following chunk
                _tabularNextFreeRow = row + bunchRows; // Move to the next chunk
                return false;

            }
            catch (Exception ex)
            {
                _logger.Error($"IsRowEmptyAsync failed at row {row}: {ex}");
                throw;
            }
        }
        /// <summary>
        /// Reads a single cell and reports whether it has no value. A failed read counts as empty.
        /// </summary>
        public bool IsCellEmpty(string spreadsheetId, string sheetName, int row, int col)
        {
            try
            {
                // Build range in A1 notation like "Sheet1!B5"
                string range = $"{sheetName}!{ColumnIndexToLetter(col)}{row}";

                var request = service.Spreadsheets.Values.Get(spreadsheetId, range);
                var response = request.Execute();

                // If Values is empty or null → cell is empty
                if (response.Values != null && response.Values.Count > 0 && response.Values[0].Count > 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Error in IsCellEmpty: " + ex.Message);
                return true; // If error, safer to treat as empty
            }
        }

        /// <summary>
        /// Writes the raw text of an unparsed package as a block: one sheet row per text line and
        /// one cell per word, starting at the free row in the start column.
        /// </summary>
        private Result ProcessPackage_SplitTextIntoCells(Google.Apis.Sheets.v4.Data.Sheet workSheet, PipelinePackage package)
        {
            try
            {
                bool isFirstRow = false;
                List<int> columnIndizes = new List<int>();
                columnIndizes.Add(1); // We will work with the first column only

                // A rescan happens when the cursor is at 1 or below, when the configured range
                // differs from the last one ignoring case, or when both stored positions are back
                // at 1. Otherwise the cursor from the previous package is used directly.
                if (_tabularNextFreeRow <= 1
                    || (!Configuration.TargetCellRange.IsNullOrWhitespace() 
                        && _initialTargetCellRange.ToUpper() != Configuration.TargetCellRange.ToUpper())
                    || (_finalFilledColumnInTabularActive == 1 && _finalFilledRowInTabularActive == 1))
                    TabularGetStartRowCol(workSheet, 1, columnIndizes, out isFirstRow);

                var text = package.RawData.ToEncodedString();
                var rows = new List<IList<object>>();

                // Splits on CR and LF with empty entries removed, so blank lines are skipped and
                // do not produce empty rows.
                var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in lines)
                {
                    var values = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                    List<object> valueRow = new List<object>();

                    foreach (var val in values)
                    {
                        // Words that TryString2Double turns into a number are stored as that
                        // number, the rest as text.
                        valueRow.Add(Helper.Numbers.TryString2Double(val) ?? (object)val); // Default to original string if conversion fails
                    }

                    rows.Add(valueRow);
                }

                string startCell = $"{ColumnIndexToLetter(_tabularStartCol)}{_tabularNextFreeRow}";
                var writeRange = (workSheet.Properties.Title + "!" + startCell); // e.g., "Sheet1!B39"

                var batch = new Google.Apis.Sheets.v4.Data.ValueRange
                {
                    Values = rows
                };

                // One Values.Update at the top-left cell writes the whole block, and the API
                // spreads the rows and columns from there. RAW stores the values as given, without
                // parsing formulas.
                var update = service.Spreadsheets.Values.Update(batch, CurrentTargetSheetID, writeRange);
                update.ValueInputOption = SpreadsheetsResource.ValuesResource.UpdateRequest.ValueInputOptionEnum.RAW;
                update.Execute();

                // The cursor moves past every line written, since the next call may not rescan.
                _tabularNextFreeRow += rows.Count;

                return Result.Success();
            }
            catch (Exception ex)
            {
                _logger.Error("ProcessPackage_SplitTextIntoCells: " + ex.ToString());
                return Result.Error("Issue in ProcessPackage_SplitTextIntoCells Operation");
                
            }
        }

        /// <summary>
        /// Sheet-qualified ranges from the previous package. A different set clears the per-spec
        /// cursors so that overwrite cycling starts again.
        /// </summary>
        private List<string> ranges = new List<string>();

        /// <summary>
        /// Fills each configured cell range with its pattern output. One BatchGet reads all ranges,
        /// SetFirstFreeCell picks the target cell per spec, and one batched write sends the values.
        /// A spec that fails marks the Result as an error while the others are still written.
        /// </summary>
        private Result ProcessPackage_FillCellRanges(Google.Apis.Sheets.v4.Data.Sheet workSheet, PipelinePackage package)
        {
            try
            {
                bool allGood = true;

                var updates = new Dictionary<string, object>(); // Key: cellRange, Value: cellString
                int i = 0;
                List<string> rangesList = new List<string>();
                foreach (ExcelCellSpec cs in Configuration.CellSpecs)
                {
                    string rangeName = workSheet.Properties.Title + "!" + cs.TargetCellRange;
                    // Spaces are removed so that the range text matches what the API expects and
                    // the change check compares like with like.
                    rangesList.Add(rangeName.Replace(" ", ""));
                }

                if(string.Join("",ranges) != string.Join("",rangesList))
                {
                    _lastOverwrittenRowsForEachColumns.Clear();
                }

                ranges = rangesList.ToList();

                if (ranges.Count < 0)
                    return Result.Error("No ranges found");

                // The response lists the ranges in request order, so valueRanges[i] belongs to the
                // i-th cell spec.
                var request = service.Spreadsheets.Values.BatchGet(CurrentTargetSheetID);
                request.Ranges = ranges;  // Set all ranges

                // Execute the request and get values
                var response = request.Execute();
                var valueRanges = response.ValueRanges.ToList();

                if (valueRanges.Count < 0)
                    return Result.Error("No ranges found");

                foreach (ExcelCellSpec cs in Configuration.CellSpecs)
                {
                    // Packages whose raw data starts with "Dry W(g) " skip specs that use the time
                    // or value placeholders. i still moves on, so later specs keep their own entry
                    // of valueRanges and their own cursor slot.
                    var rawDataList = package.Data?.AllRawData?.ToString();
                    if (rawDataList?.StartsWith("Dry W(g) ") == true &&
                        (cs.OutputPattern.PatternString.Contains("<<<time>>>") ||
                         cs.OutputPattern.PatternString.Contains("<<<value>>>")))
                    {
                        // Skip time and value patterns for data starting with "Dry W(g) "
                        i++;
                        continue;
                    }

                    // i is both the position of the spec's read result and its cursor slot in
                    // _lastOverwrittenRowsForEachColumns.
                    bool res = SetFirstFreeCell(valueRanges[i], cs.TargetCellRange, package, cs.OutputPattern, cs.AllowOverwrite, updates, i);
                    i++;
                    if (!res) allGood = false;
                }
                if (updates.Count > 0)
                {
                    // The batch write is awaited, so it has landed before the next package reads
                    // the ranges, and a failed write makes the returned Result an error.
                    allGood &= UpdateCellsInBatch(CurrentTargetSheetID, workSheet.Properties.Title, updates).GetAwaiter().GetResult();
                }

              
                if (allGood)
                    return Result.Success();
                else
                    return Result.Error();
            }
            catch (Exception ex)
            {
                _logger.Error("ProcessPackage_FillCellRanges: " + ex.ToString());
                return Result.Error("Issue in ProcessPackage_FillCellRanges Operation");

            }
        }

        
        /// <summary>
        /// Builds the pattern output for the package and places it. A null output, as for an
        /// unparsed package, gives false and nothing is written.
        /// </summary>
        protected bool SetFirstFreeCell(Google.Apis.Sheets.v4.Data.ValueRange valueRange, string cellRange, PipelinePackage package, OutputPattern outputPattern, bool allowOverwrite, Dictionary<string, object> updates, int index)
        {
            string cellString = GetCellContentString(package, outputPattern, false);

            if (cellString == null)
                return false;

            return SetFirstFreeCell(valueRange, cellRange, cellString, allowOverwrite, updates, index);
        }

        /// <summary>
        /// One row cursor per cell spec, in spec order, for the overwrite mode.
        /// </summary>
        List<int> _lastOverwrittenRowsForEachColumns = new List<int>();
        /// <summary>
        /// Picks the row in the first column of cellRange where valueString goes and records it in
        /// updates. Without overwrite it takes the first empty row. With overwrite and a range it
        /// moves a per-spec cursor and wraps around. With overwrite and a single cell it uses that
        /// cell. A full range adds nothing and still returns true.
        /// </summary>
        protected bool SetFirstFreeCell(Google.Apis.Sheets.v4.Data.ValueRange valueRange, string cellRange, string valueString, bool allowOverwrite, Dictionary<string, object> updates, int index = 0)
        {
            try
            {
                int startRow = 0, startCol = 0;
                int endRow = 0, endCol = 0;

                string[] cellRanges = cellRange.Split(':');

                if (cellRanges.Length <= 0) return false;

                (startRow, startCol) = Helper.GetRowAndColumnIndex(cellRanges[0]);

                if (cellRanges.Length > 1)
                    (endRow, endCol) = Helper.GetRowAndColumnIndex(cellRanges[1]);
                else
                {
                    endRow = startRow;
                    endCol = startCol;
                }
                // Cursor slots are added until the list reaches the index argument, which then
                // addresses that spec's slot. A spec skipped so far gets its slot at its own start row.
                while (_lastOverwrittenRowsForEachColumns.Count <= index)
                {
                    // A new slot starts at the start row of the spec with that position in
                    // Configuration.CellSpecs, which matches the index the caller passes.
                    _lastOverwrittenRowsForEachColumns.Add(Helper.GetRowAndColumnIndex(Configuration.CellSpecs[_lastOverwrittenRowsForEachColumns.Count].TargetCellRange.Split(':')[0]).Row);
                }
                if (valueRange.Values == null)
                {
                    _lastOverwrittenRowsForEachColumns[index] = startRow;
                }

                int freeRowIndex = startRow;
                // If there are values in the column, find the first empty row
                if ((valueRange.Values?.Count ?? 0) > 0)
                {
                    // In overwrite mode with a range, a cursor past the end row starts over at the
                    // start row, and the step below goes back to the start row once the end row was
                    // written, so writing cycles through the range.
                    if (!allowOverwrite || (allowOverwrite && cellRanges.Length > 1 && _lastOverwrittenRowsForEachColumns[index] > endRow))
                    {
                        _lastOverwrittenRowsForEachColumns[index] = startRow;
                    }
                    // If allowOverwrite is false, we need to find the first empty row in the column
                    if (!allowOverwrite){
                        // Find the first row where values.Count == 0 (empty row)
                        int firstEmptyRowIndex = valueRange.Values.ToList()
                            .FindIndex(value => value.Count == 0);
                        if (firstEmptyRowIndex != -1)
                        {
                            freeRowIndex = startRow + firstEmptyRowIndex;   // Set freeRowIndex to the first empty row found
                        }
                        else
                        {                                                   
                            // When all nine rows of B2:B10 are filled, the row becomes 11, which
                            // is past the end row, so nothing is added.
                            freeRowIndex = startRow + valueRange.Values.Count;  // If no empty row is found, set freeRowIndex to the next row after the last row of valueRange
                        }
                    }
                    else
                    {
                        // Overwrite mode: move on to the row after the last overwritten one, or in a
                        // range back to the start row after the end row
                        _lastOverwrittenRowsForEachColumns[index] = cellRanges.Length > 1 && _lastOverwrittenRowsForEachColumns[index] >= endRow ? startRow : _lastOverwrittenRowsForEachColumns[index]+1;
                        freeRowIndex = _lastOverwrittenRowsForEachColumns[index];
                    }
                }
                else
                {
                    freeRowIndex = startRow;
                }
                // Only the start column of the range is ever written, even for a range wider than
                // one column.
                if(freeRowIndex <= endRow)
                {
                    // Map the 1-based column index to the sheet column letter
                    string targetColLetter = ColumnIndexToLetter(startCol);

                    targetColLetter = targetColLetter.IsNullOrWhitespace() ? "A" : targetColLetter; // Default to A if empty
                    var cellRangeGoogle = $"{targetColLetter}{freeRowIndex}";

                    updates[cellRangeGoogle] = valueString;
                }
             

                // A blank value or one containing a question mark does not replace an already
                // filled single cell.
                if (allowOverwrite &&  cellRanges.Length == 1 && !string.IsNullOrWhiteSpace(valueString) && !valueString.Contains("?"))
                {
                    // Single target cell: always write the value into the start cell
                    string targetColLetter = ColumnIndexToLetter(startCol);

                    var cellRangeGoogle = $"{targetColLetter}{startRow}";
                    updates[cellRangeGoogle] = valueString;

                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Issue in SetFirstFreeCell: " + ex.ToString());
                return false;
            }


        }
        /// <summary>
        /// Returns the configured Index of every table column, in configuration order.
        /// </summary>
        private IEnumerable<int> GetColumnIndexes(IEnumerable<ExcelTableColumn> tableColumns)
        {
            return tableColumns.Select(tc => tc.Index).ToList();
        }
        /// <summary>
        /// Gives the text for a cell. With a pattern it needs a parsed package; without one it
        /// needs an unparsed package and returns its raw text. Every other combination, and any
        /// exception, gives null.
        /// </summary>
        private static string GetCellContentString(PipelinePackage package, OutputPattern outputPattern, bool forSendKeys)
        {
            try
            {
                if (outputPattern != null)
                {
                    if (package.IsParsed)
                    {
                        var text = outputPattern.ApplyTo(package.Data, forSendKeys);
                        if (text != null)
                        {
                            // When TryString2Double accepts the text and it has no dot, every
                            // comma becomes a dot, so a text such as 3,14 is written as 3.14.
                            if (Helper.Numbers.TryString2Double(text) != null && !text.Contains("."))
                                text = text.Replace(",", ".");
                        }
                        return text;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    if (!package.IsParsed)
                    {
                        return package.RawData?.ToEncodedString();
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Issue in GetCellContentString: " + ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Resetting the row cursor makes the first package after a lost connection rescan the
        /// sheet.
        /// </summary>
        private void LostGSheet()
        {
            _tabularNextFreeRow = 1;
        }

        /// <summary>
        /// Writes one value into one cell as RAW. A configured tab name is put in front of the
        /// range, and failures are only logged.
        /// </summary>
        public void UpdateSingleCell(string spreadsheetId, string cellRange, object value)
        {
            try
            {
                var requestBody = new ValueRange
                {
                    Values = new List<IList<object>> { new List<object> { value } } // Wrap the value in a 2D list
                };

                if (!Configuration.SheetName.IsNullOrWhitespace())
                {
                    cellRange = Configuration.SheetName + "!" + cellRange;
                }
                var updateRequest = service.Spreadsheets.Values.Update(requestBody, spreadsheetId, cellRange);
                updateRequest.ValueInputOption = SpreadsheetsResource.ValuesResource.UpdateRequest.ValueInputOptionEnum.RAW;

                updateRequest.Execute();
            }
            catch (Exception ex)
            {
                _logger.Error("Issue in UpdateSingleCell: " + ex.Message);
            }
        }
        /// <summary>
        /// Writes each dictionary entry, cell address to value, into sheetName with RAW input, in
        /// requests of up to 500 ranges. It returns false for an empty or all-null input, after
        /// five 429 answers on one request, or on any other error.
        /// </summary>
        public async Task<bool> UpdateCellsInBatch(
            string spreadsheetId,
            string sheetName,
            Dictionary<string, object> cellUpdates)
        {
            try
            {
                if (cellUpdates == null || cellUpdates.Count == 0)
                    return false;

                var valueRanges = cellUpdates
                    .Where(kvp => kvp.Value != null)
                    .Select(kvp => new ValueRange
                    {
                        Range = $"{sheetName}!{kvp.Key}",
                        Values = new List<IList<object>> { new List<object> { kvp.Value } }
                    })
                    .ToList();

                if (valueRanges.Count == 0)
                    return false;

                const int chunkSize = 500;
                var allUpdates = valueRanges.ToList();
                // For example, 1200 cells give three requests of 500, 500 and 200.
                var totalBatches = (int)Math.Ceiling(allUpdates.Count / (double)chunkSize);

                for (int batchIndex = 0; batchIndex < totalBatches; batchIndex++)
                {
                    var batchData = allUpdates
                        .Skip(batchIndex * chunkSize)
                        .Take(chunkSize)
                        .ToList();

                    var batchUpdateRequest = new BatchUpdateValuesRequest
                    {
                        ValueInputOption = "RAW",
                        Data = batchData
                    };

                    int maxRetries = 5;
                    int delayMs = 200;
                    bool success = false;

                    int attempt = 0;
                    while (attempt < maxRetries)
                    {
                        try
                        {
                            // Every attempt, retries included, first passes the shared rate gate.
                            await ApplyRateLimitAsync();

                            var request = service.Spreadsheets.Values.BatchUpdate(batchUpdateRequest, spreadsheetId);
                            request.Execute();

                            success = true;
                            break; // ✅ Success
                        }
                        catch (Google.GoogleApiException ex) when (ex.HttpStatusCode == (System.Net.HttpStatusCode)429)
                        {
                            _logger.Warn($"429 rate limit in UpdateCellsInBatch (batch {batchIndex + 1}/{totalBatches}), retry {attempt + 1}/{maxRetries} after {delayMs} ms");
                            await Task.Delay(delayMs);
                            delayMs = (int)(delayMs * 1.8);
                        }
                        attempt++;
                    }

                    if (!success)
                    {
                        _logger.Error($"UpdateCellsInBatch failed after {maxRetries} retries for batch {batchIndex + 1}/{totalBatches}");
                        // Requests that already went through stay written; the ones after the
                        // failed request are not sent.
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"Issue in UpdateCellsInBatch for Spreadsheet ID: {spreadsheetId}, Sheet: {sheetName}. Exception: {ex}");
                return false;
            }
        }
        /// <summary>
        /// Turns a 1-based column number into its letter name. 1 gives A, 26 gives Z, and 28 gives
        /// AB: remainder 1 gives B, then (28 minus 1) divided by 26 is 1, and remainder 0 gives A.
        /// Zero or a negative number gives an empty string.
        /// </summary>
        private string ColumnIndexToLetter(int columnIndex)
        {
            int adjustedIndex = columnIndex; // Column indexes are 1-based
            string columnLetter = string.Empty;
            while (adjustedIndex > 0)
            {
                int remainder = (adjustedIndex - 1) % 26;
                columnLetter = Convert.ToChar(remainder + 65) + columnLetter;
                adjustedIndex = (adjustedIndex - remainder) / 26;
            }
            return columnLetter;
        }
        /// <summary>
        /// Asks the rolling strategy for the current file name, or null without a strategy; the
        /// false argument is passed through unchanged.
        /// </summary>
        private string GetExcelFilePath()
        {
            if (Configuration.FileRollingStrategy == null)
                return null;
            return Configuration.FileRollingStrategy.TakeNewFilePath(false);
        }
        /// <summary>
        /// Lets one caller at a time through and waits until at least 0.2 s have passed since the
        /// previous caller went through. For example, a call 0.05 s after the last one waits 0.15
        /// s. The time is stored after the wait, so the gap is measured between successive starts.
        /// </summary>
        private static async Task ApplyRateLimitAsync()
        {
            await GlobalRateLimiter.WaitAsync();
            try
            {
                var elapsed = DateTime.UtcNow - _lastApiRequestTimeGlobal;
                if (elapsed < GlobalMinDelayBetweenRequests)
                {
                    await Task.Delay(GlobalMinDelayBetweenRequests - elapsed);
                }
                _lastApiRequestTimeGlobal = DateTime.UtcNow;
            }
            finally
            {
                GlobalRateLimiter.Release();
            }
        }

        // Workbook operations that are not relevant to Google Sheets

#pragma warning disable CS1591 // Fehlender XML-Kommentar für öffentlich sichtbaren Typ oder Element
        public void SetCellRange(string cellRange, PipelinePackage package, string outputPatternString)
        {

        }
        public void SaveWorkbook(string filePath, bool fromCommandSequence = false)
        {

        }
        public void CloseWorkbook()
        {

        }
        public void ClearCellRange(string cellRange)
        {

        }
        public void Print(string printerName = null)
        {

        }
        public void SelectCellRange(string cellRange)
        {

        }
        public void OpenWorkbook(string filePath)
        {

        }
#pragma warning restore CS1591 // Fehlender XML-Kommentar für öffentlich sichtbaren Typ oder Element
    }
}

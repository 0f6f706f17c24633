/*
 * Opens a support mail for reporting an issue. Logs are uploaded at most once per component
 * instance. The subject joins a localized prefix, the project name and the given key. The body is
 * built from saved coins and the last match-3 level.
 */
using LogSystem;
using UnityEngine;

public class UILoadingUserReport : MonoBehaviour {
    private const string REPORT_ISSUE_MAIL_TEXT_KEY = "SettingsWindow.ReportIssueMail.Subject";
    private const string PROJECT = "FamilyZoo";

    private bool logsUploaded;

    public void OnReportIssueButtonClick(string subjectKey) {
        if (!logsUploaded) {
            LogManager.Instance.UploadToServer(null);
            logsUploaded = true;
        }

        var mail = "support.familyzoo@studio.example";
        // The subject has the form prefix » project » subjectKey.
        var subject = $"{Language.Get(REPORT_ISSUE_MAIL_TEXT_KEY, "Common")} » {PROJECT} » {subjectKey}";

        // The match-3 type and pack are fixed defaults, not read from progress.
        Match3Engine.Match3Type match3Type = Match3Engine.Match3Type.Default;
        string selectedPack = string.Empty;
        var progressData = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData;
        var lastMatchLevel = progressData.Match3Level;
        var playerCoins = progressData.SavedCoins;
        string body =
            AppUtils.GetReportIssueMail(playerCoins, match3Type, selectedPack, lastMatchLevel, PROJECT, subjectKey);
        
        // The recipient, subject and body are also written to the Unity error log.
        Debug.LogError(mail);
        Debug.LogError(subject);
        Debug.LogError(body);

        AppUtils.SendEmail(mail, subject, body);
    }
}

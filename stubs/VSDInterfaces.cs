// Stand-in for the designer framework's services, errors, messages and message catalogs (the
// maker's framework is not to be had). The host implements the service interfaces.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Infra.Interfaces.CodeModel;

namespace com.quavanex.alsavel.codegen.Infra.Interfaces
{
  public enum VSDFileVisibility { PRIVATE, PUBLIC }
  public enum VSDReloadCause { RC_None, RC_ContentModif }
  public enum VSDAddinAuthorizationLevel { V6R2011Standard, V6R2011Extended }

  public delegate void VSDDocumentOpenedHandler(string iDocumentName);

  /// <summary>An action the model updater runs.</summary>
  public interface VSDICommand { void Execute(); }

  public interface VSDIUndoManager
  {
    void Undo();
    void Redo();
    bool CanUndo();
    bool CanRedo();
    void Discard();
    void Activated();
    void LostFocus();
  }

  public interface VSDIEngineServiceProvider { object GetVSDService(Type iServiceType); }

  public interface VSDIEngineV5WorkspaceInfo
  {
    string[] Concatenation { get; }
    string ModuleName { get; }
    string WorkspacePath { get; }
    string FrameworkName { get; }
  }

  public interface VSDIEngineDocumentInfo { string FileTitle { get; } }

  public interface VSDIEngineDocumentHandler { event CancelEventHandler Saving; }

  public interface VSDIEngineVSEnvironment
  {
    VSDIDocumentController GetDocument(string iFileName);
    event VSDDocumentOpenedHandler DocumentOpened;
  }

  public interface VSDIEngineEditorController
  {
    void ShowCodeView(VSDUserCode iCode, string iSection);
    void DiscardUndoRedo();
  }

  public interface VSDIDocumentController
  {
    string GetText();
    void SetText(string iText);
    void Save();
    event EventHandler Modified;
    event EventHandler Closed;
  }

  public interface VSDITextBuffer
  {
    string Text { get; set; }
    void Undo();
    void Redo();
    void Discard();
  }

  public interface VSDITextBufferFactory { VSDITextBuffer CreateTextBuffer(); }

  public interface VSDIMessaging { void ThrowFailure(Exception iFailure); }

  public interface VSDICustoSwitcherService { VSDAddinAuthorizationLevel GetAuthorizationLevelSwitcher(); }

  public class VSDDialog : Form
  {
  }

  public class VSDErrorException : Exception
  {
    public VSDErrorException(string iMessage) : base(iMessage) { }

    public VSDErrorException(string iCatalog, string iKey, params object[] iArgs)
      : base(VSDGlobalResourceHandler.GetMessage(iCatalog, iKey, iArgs)) { }
  }

  /// <summary>
  /// Reads a message catalog: one entry a line, Key = "Value"; other lines are ignored.
  /// </summary>
  public static class VSDICatalog
  {
    private static readonly Regex _entry = new Regex("^\\s*([\\w.]+)\\s*=\\s*\"(.*)\"\\s*;\\s*$");

    public static Dictionary<string, string> Load(string iPath)
    {
      Dictionary<string, string> lCatalog = new Dictionary<string, string>();
      foreach (string lLine in File.ReadAllLines(iPath))
      {
        Match lMatch = _entry.Match(lLine);
        if (lMatch.Success) lCatalog[lMatch.Groups[1].Value] = lMatch.Groups[2].Value.Replace("\\n", "\n").Replace("\\\"", "\"");
      }
      return lCatalog;
    }
  }

  /// <summary>
  /// The framework's own resources, shipped beside this assembly: message catalogs under
  /// resources/msgcatalog (arguments /p1, /p2... filled in) and images under resources/graphic.
  /// </summary>
  public static class VSDGlobalResourceHandler
  {
    private static Dictionary<string, Dictionary<string, string>> _catalogs = new Dictionary<string, Dictionary<string, string>>();

    private static string ResourcesPath
    {
      get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(VSDGlobalResourceHandler).Assembly.CodeBase).LocalPath), "resources"); }
    }

    public static string GetMessage(string iCatalog, string iKey, params object[] iArgs)
    {
      Dictionary<string, string> lCatalog;
      if (!_catalogs.TryGetValue(iCatalog, out lCatalog))
      {
        string lPath = Path.Combine(Path.Combine(ResourcesPath, "msgcatalog"), iCatalog + ".CATNls");
        lCatalog = File.Exists(lPath) ? VSDICatalog.Load(lPath) : new Dictionary<string, string>();
        _catalogs[iCatalog] = lCatalog;
      }
      string lMessage;
      if (!lCatalog.TryGetValue(iKey, out lMessage)) lMessage = iCatalog + "." + iKey;
      for (int i = iArgs.Length; i > 0; i--)
      {
        lMessage = lMessage.Replace("/p" + i, Convert.ToString(iArgs[i - 1]));
      }
      return lMessage;
    }

    /// <summary>Null when there is no such image.</summary>
    public static Bitmap GetImage(string iRelativePath)
    {
      string lPath = Path.Combine(Path.Combine(ResourcesPath, "graphic"), iRelativePath.Replace('\\', Path.DirectorySeparatorChar));
      if (!File.Exists(lPath)) return null;
      using (Image lImage = Image.FromFile(lPath)) return new Bitmap(lImage);
    }
  }

  /// <summary>
  /// Message boxes whose texts come from the message catalogs; the caller's default answer is the
  /// default button.
  /// </summary>
  public static class VSDMessaging
  {
    private static string Caption { get { return VSDGlobalResourceHandler.GetMessage("VSDPlatformMsg", "ProductName"); } }

    private static MessageBoxDefaultButton DefaultButton(DialogResult iDefault, params DialogResult[] iButtons)
    {
      int lIndex = Math.Max(0, Array.IndexOf(iButtons, iDefault));
      return lIndex == 0 ? MessageBoxDefaultButton.Button1 : lIndex == 1 ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button3;
    }

    public static DialogResult ShowMessage(string iText)
    {
      return MessageBox.Show(iText, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static DialogResult ShowMessage(IWin32Window iOwner, string iText)
    {
      return MessageBox.Show(iOwner, iText, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static DialogResult ShowErrorMessage(string iText)
    {
      return MessageBox.Show(iText, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static DialogResult ShowNLSMessage(string iCatalog, string iKey, params object[] iArgs)
    {
      return ShowMessage(VSDGlobalResourceHandler.GetMessage(iCatalog, iKey, iArgs));
    }

    public static DialogResult ShowNLSErrorMessage(string iCatalog, string iKey, params object[] iArgs)
    {
      return ShowErrorMessage(VSDGlobalResourceHandler.GetMessage(iCatalog, iKey, iArgs));
    }

    public static DialogResult ShowNLSYesNoMessage(string iCatalog, string iKey, DialogResult iDefault, params object[] iArgs)
    {
      return ShowNLSYesNoMessage(null, iCatalog, iKey, iDefault, iArgs);
    }

    public static DialogResult ShowNLSYesNoMessage(IWin32Window iOwner, string iCatalog, string iKey, DialogResult iDefault, params object[] iArgs)
    {
      return MessageBox.Show(iOwner, VSDGlobalResourceHandler.GetMessage(iCatalog, iKey, iArgs), Caption, MessageBoxButtons.YesNo,
                             MessageBoxIcon.Question, DefaultButton(iDefault, DialogResult.Yes, DialogResult.No));
    }

    public static DialogResult ShowNLSYesNoCancelMessage(string iCatalog, string iKey, DialogResult iDefault, params object[] iArgs)
    {
      return MessageBox.Show(VSDGlobalResourceHandler.GetMessage(iCatalog, iKey, iArgs), Caption, MessageBoxButtons.YesNoCancel,
                             MessageBoxIcon.Question, DefaultButton(iDefault, DialogResult.Yes, DialogResult.No, DialogResult.Cancel));
    }
  }
}

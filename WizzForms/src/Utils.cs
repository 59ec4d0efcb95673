/*
 * Static helpers that work on shared settings singletons. One copies a template file name into
 * another settings object only once, guarded by a saved flag. Another fills any unset save or log
 * paths with defaults and saves only when something changed. The last pair checks a card's age
 * against a configured threshold and shows a modal warning form.
 */
using SELVARIA.MainWorkItemBase;
using SELVARIA.Shared;
using DalviVia.PageReader;
using System.Windows.Forms;

namespace WizzForms
{
	public static class Utils
	{
		public static void MigrateImageSettings()
		{
			// Because the flag is saved, every later call returns here without reading or writing
			// either settings object.
			if (_imgcfg.IsTemplateFileNameMigrated) return;

			_cfgutils.TemplateFileName = _imgcfg.TemplateFileName;

			// Both objects are saved so that the copied name and the flag are stored together.
			_imgcfg.IsTemplateFileNameMigrated = true;
			_imgcfg.Save(true);
			_cfgutils.Save(true);
		}

		public static void SetDefaultPaths()
		{
			// Records whether any default was filled, so that Save runs only when at least one
			// path was written.
			bool changed = false;

			// Null, empty or whitespace-only values count as unset, and a path that is already set
			// is kept.
			if (string.IsNullOrWhiteSpace(_wizzFormsConfig.PathSaveImage))
			{
				_wizzFormsConfig.PathSaveImage = DalviVia.WF.Common.FileSystem.DirectryCreator.ImagesDefaultPath;
				changed = true;
			}

			if (string.IsNullOrWhiteSpace(_wizzFormsConfig.PathSaveFace))
			{
				_wizzFormsConfig.PathSaveFace = DalviVia.WF.Common.FileSystem.DirectryCreator.ImagesDefaultPath;
				changed = true;
			}

			if (string.IsNullOrWhiteSpace(_wizzFormsConfig.PathSaveSignature))
			{
				_wizzFormsConfig.PathSaveSignature = DalviVia.WF.Common.FileSystem.DirectryCreator.ImagesDefaultPath;
				changed = true;
			}

			// The log folder gets its own default, unlike the three image paths above.
			if (string.IsNullOrWhiteSpace(_wizzFormsConfig.ExportLogFolderPath))
			{
				_wizzFormsConfig.ExportLogFolderPath = DalviVia.WF.Common.FileSystem.DirectryCreator.HistoryLogDefaultPath;
				changed = true;
			}

			if (changed)
				_wizzFormsConfig.Save(true);
		}

		private static readonly AssemblySettings _pageCfg = AssemblySettings.Default;
		private static readonly DalviVia.Configuration.WizzForms.AssemblySettings _wizzFormsConfig = DalviVia.Configuration.WizzForms.AssemblySettings.Default;
		private static readonly ImageProcessing.ImageProcessedSettings _imgcfg = ImageProcessing.ImageProcessedSettings.Default;
		private static readonly ApplicationSettings _cfg = ApplicationSettings.Default;
		private static readonly DalviVia.Utils.AssemblyUtilsSettings _cfgutils = DalviVia.Utils.AssemblyUtilsSettings.Default;
			private static readonly DalviVia.Configuration.WizzForms.AssemblySettings _cfgwf = DalviVia.Configuration.WizzForms.AssemblySettings.Default;
			
			/// <summary>
			/// Returns false only when checking is enabled, the age is present and it is below the
			/// threshold. For example, with a threshold of 18, an age of 17 gives false, while 18
			/// or a null age gives true.
			/// </summary>
			public static bool CheckAge(Card card)
			{
				DalviVia.WF.Logging.GlobalLogger.Instance.Info("WorkItem.CheckAge() - CheckAge");
				if (_cfg.VerifyValidAge)
				{
					if (card.Age != null)
					{
						if (card.Age < _mainCfg.ThresholdAge)
						{
							DalviVia.WF.Logging.GlobalLogger.Instance.Info("WorkItem.CheckAge() - Need Show Message");
							return false;
						}
					}
				}
				return true;
			}
			/// <summary>
			/// The using block disposes the form after the modal dialog closes.
			/// </summary>
			public static void ShowAgeViolation() { using (var caution = new WizzForms.Controls.InformationForm { Message = Properties.Resources.UnderAgeMessage }) caution.ShowDialog(); }
			private static readonly MainWorkItemBaseSettings _mainCfg = MainWorkItemBaseSettings.Default;
		}
}

/*
 * Lets the user step through the stored versions of one document. Setting Model.Record loads its
 * history from RecordRepository, puts the original record first if the history lacks it, and
 * selects the last entry. setCurrentRecord loads entries lazily and raises RecordChanged, which
 * the window uses to enable the previous and next buttons by the current entry's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using RenneVan;
using PasswordManager.Data.Repositories;

namespace PasswordManager.Windows
{
	public partial class HistoryWindow : Window
	{
		public ViewModel Model { get; set; } = new ViewModel();

		public HistoryWindow()
		{
			InitializeComponent();
			this.DataContext = Model;
			Model.RecordChanged += (o, e) =>
			{
				updateButtonsState();
			};

		}

		public class ViewModel : BindableBase
		{
			Data.Document _record = null;
			public Data.Document Record
			{
				get { return _record; }
				set 
				{
					base.setProperty<Data.Document>(ref _record, value);
					getHistoryItems(); 
				}
			}
			Data.Document _currentRecord = null;
			public Data.Document currentRecord
			{
				get { return _currentRecord; }
				set { base.setProperty<Data.Document>(ref _currentRecord, value); }
			}
			void getHistoryItems()
			{
				historyItems = RecordRepository.historyRecords(Record);
				// Record must be non-null here because OriginalId is read from it. Inserting at
				// index 0 makes the original the first step reached by Previous.
				if (!historyItems.Any(x => x.Id == Record.OriginalId))
					historyItems.Insert(0, RecordRepository.GetRecordById(Record.OriginalId));
				setCurrentRecord(historyItems.LastOrDefault());
			}
			public List<Data.Document> historyItems = new List<Data.Document>();

			public void setCurrentRecord(Data.Document currentItem)
			{
				if (currentItem != null)
				{
					// An entry with no Folder is treated as not yet loaded, so it is filled from
					// the database and given the parent Record's folder.
					if (currentItem.Folder == null)
					{
						currentItem.loadFromDb();
						currentItem.Folder = Record.Folder;
					}

					this.currentRecord = currentItem;
					// Only this path raises RecordChanged, so assigning currentRecord directly
					// leaves the buttons unchanged.
					this.RecordChanged?.Invoke(this, null);
				}
			}

			public event EventHandler RecordChanged;
		}

		void nextRecordClicked(object sender, RoutedEventArgs e)
		{
			int index = Model.historyItems.IndexOf(Model.currentRecord);
			index++;
			if (index < Model.historyItems.Count)
			{
				Model.setCurrentRecord(Model.historyItems[index]);
			}
		}

		void previousRecordClicked(object sender, RoutedEventArgs e)
		{
			int index = Model.historyItems.IndexOf(Model.currentRecord);
			index--;
			if (0 <= index)
			{
				Model.setCurrentRecord(Model.historyItems[index]);
			}
		}

		void updateButtonsState()
		{
			int index = Model.historyItems.IndexOf(Model.currentRecord);
			// With three entries, index 0 disables Previous, index 2 disables Next, and index 1
			// enables both.
			if (0 < index)
			{
				btnPrevious.IsEnabled = true;
			}
			else
			{
				btnPrevious.IsEnabled = false;
			}
			if(index < Model.historyItems.Count - 1)
			{
				btnNext.IsEnabled = true;
			}
			else
			{
				btnNext.IsEnabled = false;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RSSReader.Data;
using RSSReader.Services;
using RSSReader.Services.Managers.FolderManager;
using RSSReader.Services.Repositories;
using RSSReader.Windows;

namespace RSSReader.Controls {
	public partial class FolderMenu:UserControl {
		public FolderMenu() {
			InitializeComponent();
		}

		private void AddFolder_Click(object sender,RoutedEventArgs e) {
			Folder item = this.DataContext as Folder;
			// Every action works on the Folder bound as DataContext and does nothing if none is
			// bound.
			if (item == null) {
				return;
			}
			FolderNameDialog folderWindow = new FolderNameDialog();
			folderWindow.Owner = Application.Current.MainWindow;
			bool? result = folderWindow.ShowDialog();
			if (result.Value) {
				// The new folder is created as a child of this folder, with surrounding whitespace
				// trimmed from its name.
				DataManager.addFolder(folderWindow.viewModel.folderName.Trim(),item);
			}
		}

		private void AddFeed_Click(object sender,RoutedEventArgs e) {
			Folder item = this.DataContext as Folder;
			if (item == null) {
				return;
			}
			AddFeedDialog feedWindow = new AddFeedDialog();
			feedWindow.Owner = Application.Current.MainWindow;
			bool? result = feedWindow.ShowDialog();
			if (result.Value) {
				DataManager.addFeed(feedWindow.textTitle.Text.Trim(),feedWindow.textUrl.Text.Trim(),item);
			}
		}

		private void Delete_Click(object sender,RoutedEventArgs e) {
			deleteTreeView();
		}

		public void deleteTreeView() {
			Folder folder = this.DataContext as Folder;
			String welcomeText = Properties.Resources.QuestionDeleteFolder.Replace("{{NAME}}",folder.itemTitle);
			MessageBoxResult result = MessageBox.Show(welcomeText,Properties.Resources.AppTitle,MessageBoxButton.YesNo,MessageBoxImage.Question);
			// Only an explicit Yes deletes; No or closing the message box leaves the folder as it
			// is.
			if (result == MessageBoxResult.Yes) {
				DataManager.deleteFolder(folder);
			}
		}

		private void Refresh_Click(object sender,RoutedEventArgs e) {
			List<Channel> itemList = new List<Channel>();
			(this.DataContext as Folder)?.CollectChannels(itemList);
			foreach (Channel item in itemList) {
				FeedCrawler.Instance.EnqueueFeed(item);
			}
		}

		private void Rename_Click(object sender,RoutedEventArgs e) {
			Folder item = this.DataContext as Folder;
			if (item == null) {
				return;
			}
			FolderNameDialog folderWindow = new FolderNameDialog();
			folderWindow.Owner = Application.Current.MainWindow;
			// The dialog opens prefilled with the current title.
			folderWindow.viewModel.folderName = item.itemTitle;
			bool? result = folderWindow.ShowDialog();
			if (result.Value && !string.IsNullOrEmpty(folderWindow.viewModel.folderName.Trim())) {
				item.itemTitle = folderWindow.viewModel.folderName.Trim();
				FolderRepository.updateFolder(item);
			}
		}

		private void MarkAsRead_Click(object sender,RoutedEventArgs e) {
			Folder item = this.DataContext as Folder;
			if (item == null) {
				return;
			}
			FolderManager.markAsRead(item,true);
			// Recalculates the folder's counters after the mark-as-read change.
			item.calcNewCounters();
		}

		private void MarkAsUnread_Click(object sender,RoutedEventArgs e) {
			Folder item = this.DataContext as Folder;
			if (item == null) {
				return;
			}
			FolderManager.markAsRead(item,false);
			item.calcNewCounters();
		}
	}
}

/*
 * Holds one Document for display, splitting its categories into the one named _DEFAULT_ and the
 * rest ordered by Position; LoadRecord fills these, and the setters raise change notifications
 * through setProperty.
 */
using System.Linq;
using RenneVan;
using PasswordManager.Data;
using System.Collections.ObjectModel;

// ReSharper disable once CheckNamespace
namespace PasswordManager.Windows.ViewModels
{
  public class VaultViewModel
  : BindableBase
  {
    public FolderNode Selected { get; set; }
    private Document record = new Document();
    public Document Record
    {
      get { return record; }
      set { setProperty(ref record, value); }
    }

    private Category defaultProfile = new Category();
    public Category DefaultProfile
    {
      get { return defaultProfile; }
      set { setProperty(ref defaultProfile, value); }
    }

    public ObservableCollection<Category> Entries { get; set; } = new ObservableCollection<Category>();

    public void LoadRecord(Document document)
    {
      this.Record = document;
      // DefaultProfile becomes null when no category has that name, replacing the empty initial
      // Category.
      DefaultProfile = document.Categories.FirstOrDefault(x => x.Name == "_DEFAULT_");
      // Clearing first stops entries of a previously loaded document from staying in the bound
      // collection.
      Entries.Clear();
      foreach (var category in document.Categories.Where(x => x.Name != "_DEFAULT_").OrderBy(x => x.Position))
      {
        Entries.Add(category);
      }
    }
  }
}

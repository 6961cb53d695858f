using System.Collections.Generic;
using System.Windows;

namespace MelvoDex
{
    /// <summary>
    /// Edits the list of local family library folders. ShowDialog() is true on OK, and
    /// m_listFamilyFilePath then holds the edited list.
    /// </summary>
    public partial class FamilyFolderPathDlg : Window
    {
        public List<string> m_listFamilyFilePath;

        public FamilyFolderPathDlg(List<string> listFamilyFilePath)
        {
            InitializeComponent();
            // A copy, so that Cancel leaves the caller's list as it was.
            m_listFamilyFilePath = new List<string>(listFamilyFilePath);
            listPath.ItemsSource = m_listFamilyFilePath;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    m_listFamilyFilePath.Add(dlg.SelectedPath);
                    listPath.Items.Refresh();
                }
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (listPath.SelectedIndex >= 0)
            {
                m_listFamilyFilePath.RemoveAt(listPath.SelectedIndex);
                listPath.Items.Refresh();
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}

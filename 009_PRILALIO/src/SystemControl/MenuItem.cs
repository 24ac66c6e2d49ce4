/*
 * Menu entry data: display text, an icon URI and a collection of child MenuItems, which together
 * form a menu tree, with Icon building a WPF Image from the URI.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PRILALIO.SystemControl.Controls;
using PRILALIO;
using System.Windows;
using Microsoft.Win32;


namespace PRILALIO.SystemControl
{
    public class MenuItem
    {
        private string _text;
        private ObservableCollection<MenuItem> _subItems;
        private Image _img;
        private Uri _iconUri;

        public MenuItem()
        {
            // SubItems starts empty, so children can be added without a null check; the setter can
            // replace the collection.
            _subItems = new ObservableCollection<MenuItem>();
        
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Uri IconUrl
        {
            get
            {
                return _iconUri;
            }
            set
            {
                _iconUri = value;
            }
        }

        public Image Icon
        {
            get
            {
                // Each read builds a new Image and BitmapImage from IconUrl, so every caller gets
                // a separate element; the BitmapImage(Uri) constructor throws when IconUrl is
                // null.
                return new Image() { Source = new BitmapImage(IconUrl) };
            }
        }

        public ObservableCollection<MenuItem> SubItems
        {
            get { return _subItems; }
            set { _subItems = value; }
        }


    }
}

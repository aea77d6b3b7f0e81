/*
 * DefectButtonItem is a bindable item describing one defect button: its names, OK flag,
 * visibility, Cat, shortcut key and colour.
 */
namespace Peldevio.AOI.Inspecting
{
    internal sealed class DefectButtonItem : Peldevio.BindableBase
    {
        public string Name
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public bool IsOK
        {
            get;
            set;
        }
        
        public bool IsVisible
        {
            get;
            set;
        }

        public string Cat
        {
            get;
            set;
        }

        /// <summary>
        /// Only Color raises change notification, through SetProperty. Later changes to the other
        /// auto-properties are not pushed to bindings.
        /// </summary>
        private string _color;
        public string Color
        {
            get
            {
                return _color;
            }
            set
            {
                SetProperty(ref _color, value);
            }
        }

        public string ShortcutKey
        {
            get;
            set;
        }
    }
}

// Stand-in for the iFruitAddon phone library (namespace iFruitAddon): the phone's buttons, its contacts, and a
// dialled contact that answers in Update() once its DialTimeout of game time has passed, if it is Active.
// The phone is not drawn: its colours and icons are only kept.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using GTA;

[assembly: InternalsVisibleTo("Host")]

namespace iFruitAddon
{
    public enum SoftKeyIcon { Fire, Police, Website }

    public delegate void ContactAnsweredEvent(iFruitContact contact);

    public sealed class ContactIcon
    {
        public ContactIcon(string name) { }
    }

    public sealed class iFruitContact
    {
        internal readonly string Name;
        private int? dialledAt;

        public iFruitContact(string name, int index) => Name = name;

        public event ContactAnsweredEvent Answered;
        public int DialTimeout { get; set; }
        public bool Active { get; set; }
        public ContactIcon Icon { get; set; }

        internal void Dial()
        {
            Log.Show($"Phone: calling {Name}");
            dialledAt = Game.GameTime;
        }

        internal void Update()
        {
            if (dialledAt == null || Game.GameTime - dialledAt < DialTimeout)
                return;
            dialledAt = null;
            Log.Show($"Phone: {Name} {(Active ? "answers" : "does not answer")}");
            if (Active)
                Answered?.Invoke(this);
        }
    }

    public sealed class CustomiFruit
    {
        private static readonly List<CustomiFruit> phones = new List<CustomiFruit>();

        public CustomiFruit() => phones.Add(this);

        public Color CenterButtonColor { get; set; }
        public Color LeftButtonColor { get; set; }
        public Color RightButtonColor { get; set; }
        public SoftKeyIcon CenterButtonIcon { get; set; }
        public SoftKeyIcon LeftButtonIcon { get; set; }
        public SoftKeyIcon RightButtonIcon { get; set; }
        public List<iFruitContact> Contacts { get; } = new List<iFruitContact>();

        /// <summary>The player dials a contact by its name; false when no phone holds it.</summary>
        internal static bool Dial(string name)
        {
            iFruitContact contact = phones.SelectMany(phone => phone.Contacts).FirstOrDefault(c => c.Name == name);
            contact?.Dial();
            return contact != null;
        }

        public void Update() => Contacts.ForEach(contact => contact.Update());
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Hexagon
{
    /// <summary>
    /// One row of the Facebook friend picker: the friend's name and a checkbox that decides
    /// whether AskForLife sends this friend a request.
    /// </summary>
    public class FBFriendListItem : MonoBehaviour
    {
        public TextMesh NameLabel;
        public Toggle Checkbox;

        private FBFriend _friend;

        /// <summary>
        /// Draws a row of the scroll list for its FBFriend item.
        /// </summary>
        public static void OnUpdate(GameObject row, object item)
        {
            FBFriendListItem listItem = row.GetComponent<FBFriendListItem>();
            if (listItem == null)
            {
                listItem = row.AddComponent<FBFriendListItem>();
            }
            listItem.SetFriend((FBFriend)item);
        }

        private void SetFriend(FBFriend friend)
        {
            _friend = friend;
            NameLabel.text = friend.Name;
            if (Checkbox != null)
            {
                Checkbox.isOn = friend.Checked;
                Checkbox.onValueChanged.AddListener((bool value) => _friend.Checked = value);
            }
        }
    }
}

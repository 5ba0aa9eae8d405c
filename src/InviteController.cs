/*
 * Invite panel of the table. The server's user-suggest reply (data.listUser: fullName and money of
 * each player who may be invited) fills the list with one row each and opens the panel; an empty
 * list shows the empty note instead.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class InviteController : MonoBehaviour
{
    public static InviteController Instance;

    public GameObject panelInvite;
    public Transform contentList;
    public GameObject itemUserPrefab;
    public GameObject txtEmpty;

    void Awake()
    {
        Instance = this;
    }

    public void onGetUserSuggest(ISFSObject dataObject)
    {
        foreach (Transform child in contentList)
        {
            Destroy(child.gameObject);
        }
        ISFSObject data = dataObject.GetSFSObject("data");
        ISFSArray listUser = data == null ? null : data.GetSFSArray("listUser");
        int count = listUser == null ? 0 : listUser.Size();
        for (int i = 0; i < count; i++)
        {
            ISFSObject user = listUser.GetSFSObject(i);
            GameObject item = Instantiate(itemUserPrefab);
            item.transform.SetParent(contentList, false);
            item.transform.Find("txtName").GetComponent<Text>().text = TextUtils.FormatName(user.GetUtfString("fullName"), 15);
            item.transform.Find("txtMoney").GetComponent<Text>().text = TextUtils.FormatChips(user.GetLong("money"));
        }
        txtEmpty.SetActive(count == 0);
        panelInvite.SetActive(true);
    }
}

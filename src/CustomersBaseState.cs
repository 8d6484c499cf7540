/*
 * Base for the customer scene's states. It adds serialized links to the previous and next state,
 * which the scene follows when a state finishes, plus image and placement objects the states
 * share.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.UI;

public class CustomersBaseState : SceneStateBase
{
    [SerializeField]
    public CustomersBaseState previousStateCustomers;
    [SerializeField]
    public CustomersBaseState nextStateCustomers;

    public Sprite fistImage;
    public GameObject firstPlace;

    public GameObject leftImage;
    public GameObject rigthImage;
    public GameObject upImage;
    public GameObject downImage;

    public GameObject finishPlace;

    public GameObject PaperBase;
}

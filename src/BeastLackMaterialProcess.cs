  /*
   * Shows how much of each feeding material the player holds against what a chosen beast needs,
   * and closes itself when the player backs out or jumps to the lottery screen. UpdateData picks
   * one beast by position, looks up that beast's level in a requirement table and fills one or two
   * counter rows. Each row shows the count held, the count needed, a white or red colour and one
   * of two mark icons. Enabling the panel registers its close handler with the back-button
   * handler, and both exit methods remove that entry before destroying the panel.
   */
  using UnityEngine;
  using UnityEngine.UI;

  public class BeastLackMaterialProcess : MonoBehaviour
  {
      /// <summary>
      /// Rows 1 and 2 hold the Meat and Milk counters, and row 3 holds the Feather counter;
      /// UpdateData turns on either rows 1 and 2 or row 3 alone.
      /// </summary>
      public GameObject item1;
      public GameObject item2;
      public GameObject item3;
      public Text curNum1;
      public Text fixedNum1;
      public Text curNum2;
      public Text fixedNum2;
      public Text curNum3;
      public Text fixedNum3;

      /// <summary>
      /// Each row has a pair of mark icons, and exactly one of each pair is active: the _1 icon
      /// while the stock is short and the _2 icon once it is enough.
      /// </summary>
      public GameObject itemMarkIcon1_1;
      public GameObject itemMarkIcon1_2;
      public GameObject itemMarkIcon2_1;
      public GameObject itemMarkIcon2_2;
      public GameObject itemMarkIcon3_1;
      public GameObject itemMarkIcon3_2;

      /// <summary>
      /// Not read or written by any method shown here.
      /// </summary>
      int _cameraLayerMask;

      /// <summary>
      /// Runs each time the panel is enabled, so the back button closes this panel. The entry is
      /// taken out again by OnClickShutdown or OnGotoLotteryClick.
      /// </summary>
      void OnEnable()
      {
          AndroidBackButtonHandler.Instance.AddEvent(OnClickShutdown);
      }

      /// <summary>
      /// Picks the switch case whose DragonName value equals nPos + 1. If no case matches, the
      /// panel is left as it was. Each case reads the beast's level from the matching DragonList
      /// index and uses it as the key into DragonUsedTable. A missing record is logged and stops
      /// the update before any row changes.
      /// </summary>
      public void UpdateData( int nPos )
      {
          MobileClient.TableManager tableMgr = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>();
          if (tableMgr == null)
              PublicHolder.Instance.GlobalData.Logger("tableMgr == null",true);
          MobileClient.DragonUsedTable reTable = tableMgr.GetTable<MobileClient.DragonUsedTable>();
          if (reTable == null)
              PublicHolder.Instance.GlobalData.Logger("DragonUsedTable == null", true);

          // The cast adds no range check, so a position with no matching case leaves every row
          // untouched.
          DragonName dragon = (DragonName)(nPos + 1);

          switch (dragon)
          {
              // Each Meat/Milk case reads its own pair of table columns: Gigot_1/Milk_1 here, then
              // _2, _3 and _5 in the later cases. The fourth column set is read only by the Phenix
              // case, as Feather_4.
              case DragonName.BlackDragon:
                  {
                      MobileClient.DragonUsed useitem = reTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[ 1 ].Level);
                      if (useitem == null)
                      {
                          PublicHolder.Instance.GlobalData.Logger("useitem == null", true);
                          return;
                      }

                      item1.SetActive(true);
                      item2.SetActive(true);
                      item3.SetActive(false);

                      int nCurFishMeat = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Meat);
                      curNum1.text = string.Format("{0}", nCurFishMeat);
                      // The required amount is shown with a leading slash so that the two Text
                      // fields read as "held/needed". For example, 7 held and 10 needed shows "7"
                      // and "/10".
                      fixedNum1.text = string.Format("/{0}", useitem.Gigot_1);
                      // The check uses >=, so an exact match counts as enough. With 10 held and 10
                      // needed the number is white; with 9 held it is red.
                      if (nCurFishMeat >= useitem.Gigot_1)
                          curNum1.color = Color.white;
                      else
                          curNum1.color = Color.red;

                      // This is the reverse of the colour test above. With 7 held and 10 needed,
                      // showReward is true, so icon 1_1 shows and icon 1_2 hides.
                      bool showReward =  nCurFishMeat < useitem.Gigot_1;
                      itemMarkIcon1_1.SetActive( showReward );
                      itemMarkIcon1_2.SetActive( !showReward );

                      int nMilk = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Milk);
                      curNum2.text = string.Format("{0}", nMilk);
                      fixedNum2.text = string.Format("/{0}", useitem.Milk_1);
                      if (nMilk >= useitem.Milk_1)
                          curNum2.color = Color.white;
                      else
                          curNum2.color = Color.red;

                      // The same rule as the Meat row: the _1 icon shows only while the Milk held
                      // is strictly below Milk_1.
                      showReward = nMilk < useitem.Milk_1;
                      itemMarkIcon2_1.SetActive( showReward );
                      itemMarkIcon2_2.SetActive( !showReward );
                  }break;

              case DragonName.GreenDragon:
                  {
                      MobileClient.DragonUsed useitem = reTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[ 2 ].Level);
                      if (useitem == null)
                      {
                          PublicHolder.Instance.GlobalData.Logger("useitem == null", true);
                          return;
                      }

                      item1.SetActive(true);
                      item2.SetActive(true);
                      item3.SetActive(false);

                      int nCurFishMeat = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Meat);
                      curNum1.text = string.Format("{0}", nCurFishMeat);
                      fixedNum1.text = string.Format("/{0}", useitem.Gigot_2);
                      if (nCurFishMeat >= useitem.Gigot_2)
                          curNum1.color = Color.white;
                      else
                          curNum1.color = Color.red;

                      bool showReward =  nCurFishMeat < useitem.Gigot_2;
                      itemMarkIcon1_1.SetActive( showReward );
                      itemMarkIcon1_2.SetActive( !showReward );

                      int nMilk = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Milk);
                      curNum2.text = string.Format("{0}", nMilk);
                      fixedNum2.text = string.Format("/{0}", useitem.Milk_2);
                      if (nMilk >= useitem.Milk_2)
                          curNum2.color = Color.white;
                      else
                          curNum2.color = Color.red;

                      showReward = nMilk < useitem.Milk_2;
                      itemMarkIcon2_1.SetActive( showReward );
                      itemMarkIcon2_2.SetActive( !showReward );

                  }break;

              case DragonName.CuteDragon:
                  {
                      MobileClient.DragonUsed useitem = reTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[ 3 ].Level);
                      if (useitem == null)
                      {
                          PublicHolder.Instance.GlobalData.Logger("useitem == null", true);
                          return;
                      }

                      item1.SetActive(true);
                      item2.SetActive(true);
                      item3.SetActive(false);

                      int nCurFishMeat = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Meat);
                      curNum1.text = string.Format("{0}", nCurFishMeat);
                      fixedNum1.text = string.Format("/{0}", useitem.Gigot_3);
                      if (nCurFishMeat >= useitem.Gigot_3)
                          curNum1.color = Color.white;
                      else
                          curNum1.color = Color.red;

                      bool showReward =  nCurFishMeat < useitem.Gigot_3;
                      itemMarkIcon1_1.SetActive( showReward );
                      itemMarkIcon1_2.SetActive( !showReward );

                      int nMilk = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Milk);
                      curNum2.text = string.Format("{0}", nMilk);
                      fixedNum2.text = string.Format("/{0}", useitem.Milk_3);
                      if (nMilk >= useitem.Milk_3)
                          curNum2.color = Color.white;
                      else
                          curNum2.color = Color.red;

                      showReward = nMilk < useitem.Milk_3;
                      itemMarkIcon2_1.SetActive( showReward );
                      itemMarkIcon2_2.SetActive( !showReward );

                  }break;

              // This is the only case that uses row 3. It hides rows 1 and 2 and compares Feather
              // stock against the Feather_4 column.
              case DragonName.Phenix:
                  {
                      MobileClient.DragonUsed useitem = reTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[ 4 ].Level);
                      if (useitem == null)
                      {
                          PublicHolder.Instance.GlobalData.Logger("useitem == null", true);
                          return;
                      }

                      item1.SetActive(false);
                      item2.SetActive(false);
                      item3.SetActive(true);

                      int nCurFeather = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Feather);
                      curNum3.text = string.Format("{0}", nCurFeather);
                      fixedNum3.text = string.Format("/{0}", useitem.Feather_4);
                      if (nCurFeather >= useitem.Feather_4)
                          curNum3.color = Color.white;
                      else
                          curNum3.color = Color.red;

                      bool showReward =  nCurFeather < useitem.Feather_4;
                      itemMarkIcon3_1.SetActive( showReward );
                      itemMarkIcon3_2.SetActive( !showReward );
                  }break;

              // Uses the _5 columns with the same Meat and Milk layout as the first three cases.
              case DragonName.Satan:
                  {
                      MobileClient.DragonUsed useitem = reTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[ 5 ].Level);
                      if (useitem == null)
                      {
                          PublicHolder.Instance.GlobalData.Logger("useitem == null", true);
                          return;
                      }

                      item1.SetActive(true);
                      item2.SetActive(true);
                      item3.SetActive(false);

                      int nCurFishMeat = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Meat);
                      curNum1.text = string.Format("{0}", nCurFishMeat);
                      fixedNum1.text = string.Format("/{0}", useitem.Gigot_5);
                      if (nCurFishMeat >= useitem.Gigot_5)
                          curNum1.color = Color.white;
                      else
                          curNum1.color = Color.red;

                      bool showReward =  nCurFishMeat < useitem.Gigot_5;
                      itemMarkIcon1_1.SetActive( showReward );
                      itemMarkIcon1_2.SetActive( !showReward );

                      int nMilk = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Milk);
                      curNum2.text = string.Format("{0}", nMilk);
                      fixedNum2.text = string.Format("/{0}", useitem.Milk_5);
                      if (nMilk >= useitem.Milk_5)
                          curNum2.color = Color.white;
                      else
                          curNum2.color = Color.red;

                      showReward = nMilk < useitem.Milk_5;
                      itemMarkIcon2_1.SetActive( showReward );
                      itemMarkIcon2_2.SetActive( !showReward );

                  }break;
          }
      }

      /// <summary>
      /// Takes out the back-button entry that OnEnable added, then destroys the whole panel object.
      /// </summary>
      public void OnClickShutdown()
      {
          AndroidBackButtonHandler.Instance.RemoveLastEvent();
          Destroy(gameObject);
      }


      /// <summary>
      /// Does nothing while the shared button manager reports buttons as locked. Otherwise it locks
      /// buttons for 0.5 seconds so that repeated taps cannot fire twice. It then takes out this
      /// panel's back-button entry, asks the manager to show the lottery interface with false and
      /// destroys the panel.
      /// </summary>
      public void OnGotoLotteryClick()
      {   
            if (CSBtnManager.singleBtnManager.isBtnNotWork == true)
            {
            return;
            }
            CSBtnManager.singleBtnManager.DisableBtn(0.5f);
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
            CSBtnManager.singleBtnManager.showLotteryInterface(false);
            Destroy(gameObject);
        }

  }

/*
 * Shows one job requirement row with a name, a quantity and a status light. UpdateView replaces
 * the quantity text and passes the status to the light, then resets the light when asked, so in
 * that case the reset follows the update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Extensions;

public class JobDetailsRequirementView : MonoBehaviour {

   public Text labelText;

   public Text quantityText;

   public JobStatusLightView statusLight;

   public float requirementQuantity;

   public void Initialize(string resourceName, float quantity) {
      labelText.text = resourceName;
      quantityText.text = quantity.ToString();
      requirementQuantity = quantity;

      statusLight.Initialize();
   }

   public void UpdateView(String quantity, bool lightStatus, bool resetLight) {
      quantityText.text = quantity;

      statusLight.UpdateView(lightStatus);

      if (resetLight) {
         statusLight.Reset();
      }
   }
}

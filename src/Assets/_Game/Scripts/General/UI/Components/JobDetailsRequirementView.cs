using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Extensions;

public class JobDetailsRequirementView : MonoBehaviour {

   public Text labelText;

   public Text quantityText;

   public JobStatusLightView statusLight;

   public float requirementQuantity;

   public void Initialize(string resourceName, float resourceMax) {
      labelText.text = resourceName;
      quantityText.text = resourceMax.ToString();
      requirementQuantity = resourceMax;

      statusLight.Initialize();
   }

   public void UpdateView(String resourceMax, bool lightStatus, bool resetLight) {
      quantityText.text = resourceMax;

      statusLight.UpdateView(lightStatus);

      if (resetLight) {
         statusLight.Reset();
      }
   }
}

/*
 * ScriptableObject asset, created from the Settings menu, holding two string lists: forbidden
 * product types and allowed ads products.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK 
{
    [CreateAssetMenu(menuName = "Settings/DorberoBackOfficeForbiddenProducts")]
    public class DorberoBackOfficeForbiddenProducts : ScriptableObject
    {
        public List<string> forbiddenProductTypes = new List<string>();
        public List<string> allowedAdsProducts = new List<string>();
    }
}

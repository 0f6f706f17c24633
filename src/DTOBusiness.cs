/*
 * Holds a business action record; only currencySpent is created (empty) in the constructor, and
 * the other fields come from the caller.
 */
using System.Collections.Generic;

public class DTOBusiness
{
    public Business.BusinessItem businessItem;
    public string businessId;
    public string actionId;
    public int level;
    public Dictionary<int, int> currencySpent;

    public DTOBusiness()
    {
        currencySpent = new Dictionary<int, int>();
    }
}

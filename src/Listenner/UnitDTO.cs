/*
 * Carries a rule's unit, filter key and module code to the permission lookup, defaulting to -1 and
 * empty strings.
 */
namespace VALRELIO.Portal.Service.Listenner
{
    class UnitDTO
    {
        public long UnitID=-1;
        public string UnitCode=string.Empty ;
        public int UnitType=-1;
        public string FilterKey=string.Empty;
        public string BizModuleCode=string.Empty;
        public string TargetID=string.Empty;
    }
}

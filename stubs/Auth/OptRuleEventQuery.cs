// Stand-in for the VALRELIO Auth module's accredit rule (VALRELIO.Auth.Biz.Fn.Per.Entities), which is not part of this project.
namespace VALRELIO.Auth.Biz.Fn.Per.Entities
{
    public class OptRuleEventQuery
    {
        public string ModuleCode { get; set; }

        public string OptFullCode { get; set; }

        public string ObjectFullCode { get; set; }

        public long ObjectId { get; set; }

        public int ObjectType { get; set; }
    }
}

/*
 * Serializable data holder for a module's fields, such as its identifier, code, name, link,
 * ordering, flags and category; it has no behavior.
 */
using System;

namespace VALRELIO.Portal.Service
{
	/// <summary>
    /// 模块信息元数据
	/// </summary>
	[Serializable]
	public class ModuleMeta
	{
		public long ModuleId {get;set;}
	
		public string ModuleCode {get;set;}
	
		public string ModuleName {get;set;}
	
		public string LinkUrl {get;set;}
	
		public long ModuleType {get;set;}
	
		public int OrderNo {get;set;}
	
		public bool Enabled {get;set;}
	
		public long CreateUser {get;set;}
	
		public string Description {get;set;}
	
		public DateTime CreateDate {get;set;}
	
		public bool IsCustom {get;set;}
	
		public bool Deleted {get;set;}
	
		/// <summary>
		/// Same name as the field that the listener's module lookup filters on.
		/// </summary>
		public string BizFullcode {get;set;}
	
		public long CategoryId {get;set;}
	}
}

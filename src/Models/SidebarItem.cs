/*
 * Sidebar entry holding display text, a child flag and an action to run when the entry is chosen.
 */
using System;

namespace Core.Models
{
	public class SidebarItem
	{
		public string Text { get; set; }
		public bool IsChildren { get; set; }
		public Action OnSelected { get; set; }
	}
}

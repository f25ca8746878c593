// The client parts name the view metadata's ShowInWhere in the namespace CYVIVO (the parts library declares it in
// CYVIVO.Domain): one name for the parts' view configs.
global using ShowInWhere = CYVIVO.Domain.ShowInWhere;

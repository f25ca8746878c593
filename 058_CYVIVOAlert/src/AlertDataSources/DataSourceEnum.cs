namespace CYVIVO.Alert.AlertDataSources {
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 预警数据源枚举
    /// </summary>
    [Serializable]
    public enum DataSourceEnum {
        /// <summary>
        /// Oracle
        /// </summary>
        [Label("Oracle")]
        Oracle,
        /// <summary>
        /// MySql
        /// </summary>
        [Label("MySql")]
        MySql,
        /// <summary>
        /// SqlServer
        /// </summary>
        [Label("SqlServer")]
        SqlServer,
        /// <summary>
        /// PostgreSql
        /// </summary>
        [Label("PostgreSql")]
        PostgreSql,
        /// <summary>
        /// 达梦
        /// </summary>
        [Label("达梦")]
        DM
    }
}

// 调用方以 ORM.RdbDataProvider 形式引用 CYVIVO.Domain.ORM 命名空间
global using ORM = CYVIVO.Domain.ORM;

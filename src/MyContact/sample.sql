-- The README's example: a few contacts and the settings that show them. Run after schema.sql:
-- cat schema.sql sample.sql | sqlite3 sample.cdb
INSERT INTO sysversion VALUES ('100', '1.07');

INSERT INTO settings (settype, setValue, setFlag, ColDisplayName, ColOrder, ColWidth) VALUES
    ('101', 'Name', '1', 'Name', 1, 120),
    ('101', 'Phone1', '1', 'Phone', 2, 100),
    ('101', 'ID', '1', 'ID', 3, 50),
    ('101', 'Phone2', '1', 'Mobile', 4, 100),
    ('101', 'Email1', '1', 'E-mail', 5, 150),
    ('101', 'BusinessWeb', '1', 'Web', 6, 150),
    ('101', 'CategoryCode', '1', 'Category', 7, 80),
    ('101', 'Number01', '1', 'Credit', 8, 80),
    ('101', 'Notes', '1', 'Notes', 9, 0),
    ('101', 'Picture', '1', 'Picture', 10, 0),
    ('101', 'CompanyName', '0', 'Company', 0, 0);
INSERT INTO settings (settype, setValue, setFlag) VALUES ('104', '2', ''), ('105', '10', '');

INSERT INTO contacts (ID, Name, Phone1, Phone2, Email1, BusinessWeb, CategoryCode, Number01, Notes, PictureBlob) VALUES
    ('C001', 'Alice Brown', '(02) 555-1234', '0411 222 333', 'alice@example.com', 'www.example.com', 'FRIEND', '12.5', 'Met at the library.', X'89504e470d0a1a0a0000000d494844520000002800000030080300000054a5c8a900000090504c5445ffa500fca102f99d05f69a08f4960af1930dee8f10ec8c13e98815e68518e3811be17e1dde7a20db7723d97326d67028d36c2bd1692ece6531cb6233c85e36c65b39c3573bc0543ebe5041bb4d44b84946b64649b3424cb03f4ead3b51ab3854a83457a53159a32d5ca02a5f9d26629b2364981f67951c6a92186c90156f8d11728a0e75880a7785077a82037d8000805779ad75000000774944415438cb8dc1070242000040d1dfd050a2a5d0a045a4ee7fbbaef0df036b20319418498c25028989c45462263197082516124b89486225114b24126b898dc4566227b19748250e1247894c229728244e1267898bc455a294a8246e12778987c453e225514b34126f8956a293f848f4125f899ff4071181b041a0d05def0000000049454e44ae426082'),
    ('c002', 'Bob Smith', '', '+61 400 111 222', 'bob@example.org', '', 'WORK', '', 'Prefers SMS.', NULL),
    ('C003', 'Carol White', '(03) 9000 3333', '', '', 'carol.example.net', 'FRIEND', '7', '', NULL);
